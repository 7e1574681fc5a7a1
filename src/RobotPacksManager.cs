/*
 * Loads robot pack definitions from the data/robot_packs text resource and grants pack contents to
 * the player. The file is read once, when the lazily created singleton is first accessed. Buying
 * and restoring both mark a bundle as bought under a persisted integer key, then hand each of the
 * pack's three robots to UserData and XPManager. Restoring tries a fixed pair of product
 * identifiers first, then each pack's old identifiers (fully upgraded robots), then its current
 * ones (base robots). Any XP call that reports a level-up sets a shared flag that callers read and
 * reset through IsLevelUp.
 */
using UnityEngine;
using System.Collections.Generic;

public class RobotPacksManager {

    /// <summary>
    /// The persisted flag key is this prefix plus the bundle name, so bundle "PackA" is stored
    /// under "RobotsPack_PackA".
    /// </summary>
    const string Key_RobotsPack = "RobotsPack_";


    private static RobotPacksManager m_instance;

    /// <summary>
    /// Filled once by ReadTextFile from the constructor, in file order; RobotPackIndexToBuy and the
    /// restore lookups are indexes into this list.
    /// </summary>
    List<RobotsPackData> m_robotPacksList;
    /// <summary>
    /// Set to true by any grant whose XP call reports a level-up and cleared only when a caller
    /// assigns IsLevelUp, so it accumulates across several grants.
    /// </summary>
    bool m_isLevelUp;

    /// <summary>
    /// -1 means no pack is chosen yet; BuyRobotPack indexes the list with this value directly, so a
    /// valid index must be assigned before buying.
    /// </summary>
    int m_RobotPackIndexToBuy = -1;

    RobotPacksManager()
    {
        ReadTextFile();
    }

    void ReadTextFile()
    {
        m_robotPacksList = new List<RobotsPackData>();

        TextAsset dataAssets = Resources.Load("data/robot_packs")as TextAsset;
        string[] lines = dataAssets.text.Split('\n');
        foreach(string line in lines)
        {
            // Skips blank lines and any line containing '#' anywhere, not only at its start; every
            // other line needs at least ten comma-separated fields or the indexing below throws.
            if(line.Trim().Contains("#")||line.Trim() == string.Empty)
            {
                continue;
            }

            // Column order: bundle name, product id, offer product id, old product id, old offer
            // product id, old bundle name, offer expiry days, then three robot names.
            string[] data = line.Split(',');
            string robotsBundleName = data[0].Trim();
            string robotsProductID = data[1].Trim();
            string robotsOfferProductID = data[2].Trim();

            string oldRobotProductID = data[3].Trim();
            string oldRobotOfferProductID = data[4].Trim();
            string oldRobotsBundleName = data[5].Trim();

            // int.Parse throws on a non-numeric expiry column; the exception escapes the
            // constructor, so the singleton is not stored.
            int offerExpiryTimeInDays = int.Parse(data[6].Trim());

            string robotName1 = data[7].Trim();
            string robotName2 = data[8].Trim();
            string robotName3 = data[9].Trim();

            RobotsPackData robotPackData = new RobotsPackData(robotsBundleName,
                                                              robotsProductID,
                                                              robotsOfferProductID,
                                                              oldRobotProductID,
                                                              oldRobotOfferProductID,
                                                              oldRobotsBundleName,
                                                              offerExpiryTimeInDays,
                                                              robotName1,
                                                              robotName2,
                                                              robotName3);

            m_robotPacksList.Add(robotPackData);
        }
    }

    /// <summary>
    /// Checks two fixed product identifiers before any table lookup. It returns true on a match
    /// even when the bundle is already bought, so RestoreRobotPack stops there either way. Only an
    /// unbought bundle is marked and given three fixed robots, fully upgraded.
    /// </summary>
    bool CheckOldVersionGenOneRobotAPack(string productIdentifier)
    {
        bool isMatched = false;

        if(productIdentifier == "ironkill.girobotapack1" ||
           productIdentifier == "ironkill.girobotaofferpack")
        {
            isMatched = true;
            if(IsRobotPackBought("GIRobotAPack1") == eRobotPackBought.NO)
            {
                SetRobotPackBuyStatus("GIRobotAPack1");
                string robotName = "sumoistnoodle";
                if(XPManager.Instance.AddXPFullyUpgradedRobot(robotName))
                    m_isLevelUp = true;

                UserData.Instance.OwnRobotInRealMoney(robotName, true);

                robotName = "sandman";
                if(XPManager.Instance.AddXPFullyUpgradedRobot(robotName))
                    m_isLevelUp = true;

                UserData.Instance.OwnRobotInRealMoney(robotName, true);

                robotName = "bayonetpete";
                if(XPManager.Instance.AddXPFullyUpgradedRobot(robotName))
                    m_isLevelUp = true;

                UserData.Instance.OwnRobotInRealMoney(robotName, true);

            }
        }
        return isMatched;
    }

    /// <summary>
    /// Marks the bundle bought before handing out its three robots fully upgraded, and only if it
    /// was not bought yet. Returning false for an already bought bundle lets RestoreRobotPack fall
    /// through to the current-product search.
    /// </summary>
    bool GiveFullUpgradedRobotToUser(int index)
    {
        bool isMatched = false;
        if(IsRobotPackBought(m_robotPacksList[index].RobotsBundleName) == eRobotPackBought.NO)
        {
            isMatched = true;
            SetRobotPackBuyStatus(m_robotPacksList[index].RobotsBundleName);
            string robotName = m_robotPacksList[index].RobotName1;
            if(XPManager.Instance.AddXPFullyUpgradedRobot(robotName))
                m_isLevelUp = true;

            UserData.Instance.OwnRobotInRealMoney(robotName, true);

            robotName = m_robotPacksList[index].RobotName2;
            if(XPManager.Instance.AddXPFullyUpgradedRobot(robotName))
                m_isLevelUp = true;

            UserData.Instance.OwnRobotInRealMoney(robotName, true);

            robotName = m_robotPacksList[index].RobotName3;
            if(XPManager.Instance.AddXPFullyUpgradedRobot(robotName))
                m_isLevelUp = true;
            UserData.Instance.OwnRobotInRealMoney(robotName, true);

        }
        return isMatched;
    }

    /// <summary>
    /// Uses the same bought guard as GiveFullUpgradedRobotToUser but owns the robots without
    /// upgrades. XP goes to the name cut at its first underscore, so "robot_b" earns XP as "robot".
    /// RestoreRobotPack ignores the return value.
    /// </summary>
    bool GiveBaseRobotToUser(int index)
    {
        bool isMatched = false;
        if(IsRobotPackBought(m_robotPacksList[index].RobotsBundleName) == eRobotPackBought.NO)
        {
            isMatched = true;
            SetRobotPackBuyStatus(m_robotPacksList[index].RobotsBundleName);
            string robotName = m_robotPacksList[index].RobotName1;
            UserData.Instance.OwnRobotInRealMoney(robotName, false);
            if(robotName.Contains("_"))
            {
                robotName = robotName.Substring(0,robotName.IndexOf('_'));
            }
            if(XPManager.Instance.AddCurrentXP(robotName, true))
                m_isLevelUp = true;

            robotName = m_robotPacksList[index].RobotName2;
            UserData.Instance.OwnRobotInRealMoney(robotName, false);
            if(robotName.Contains("_"))
            {
                robotName = robotName.Substring(0,robotName.IndexOf('_'));
            }
            if(XPManager.Instance.AddCurrentXP(robotName, true))
                m_isLevelUp = true;

            robotName = m_robotPacksList[index].RobotName3;
            UserData.Instance.OwnRobotInRealMoney(robotName, false);
            if(robotName.Contains("_"))
            {
                robotName = robotName.Substring(0,robotName.IndexOf('_'));
            }
            if(XPManager.Instance.AddCurrentXP(robotName, true))
                m_isLevelUp = true;
        }
        return isMatched;
    }

    /// <summary>
    /// The first access builds the instance, and with it loads the pack file; later calls return
    /// the same object.
    /// </summary>
    public static RobotPacksManager Instance
    {
        get
        {
            if(m_instance == null)
                m_instance = new RobotPacksManager();

            return m_instance;
        }
    }


    public List<RobotsPackData> RobotPacksList
    {
        get{
            return m_robotPacksList;
        }
    }

    /// <summary>
    /// Grants the pack at RobotPackIndexToBuy like GiveBaseRobotToUser, but marks and grants
    /// without checking the current bought flag.
    /// </summary>
    public void BuyRobotPack()
    {
        SetRobotPackBuyStatus(m_robotPacksList[m_RobotPackIndexToBuy].RobotsBundleName);
        string robotName = m_robotPacksList[m_RobotPackIndexToBuy].RobotName1;
        UserData.Instance.OwnRobotInRealMoney(robotName, false);
        // Ownership uses the full name and XP uses the part before the first underscore, e.g.
        // "name_2" becomes "name"; a name without an underscore is used unchanged for both.
        if(robotName.Contains("_"))
        {
            robotName = robotName.Substring(0,robotName.IndexOf('_'));
        }
        if(XPManager.Instance.AddCurrentXP(robotName, true))
            m_isLevelUp = true;

        robotName = m_robotPacksList[m_RobotPackIndexToBuy].RobotName2;
        UserData.Instance.OwnRobotInRealMoney(robotName, false);
        if(robotName.Contains("_"))
        {
            robotName = robotName.Substring(0,robotName.IndexOf('_'));
        }
        if(XPManager.Instance.AddCurrentXP(robotName, true))
            m_isLevelUp = true;

        robotName = m_robotPacksList[m_RobotPackIndexToBuy].RobotName3;
        UserData.Instance.OwnRobotInRealMoney(robotName, false);
        if(robotName.Contains("_"))
        {
            robotName = robotName.Substring(0,robotName.IndexOf('_'));
        }
        if(XPManager.Instance.AddCurrentXP(robotName, true))
            m_isLevelUp = true;
    }

    public int RobotPackIndexToBuy
    {
        get{
            return m_RobotPackIndexToBuy;
        }
        set{
            m_RobotPackIndexToBuy = value;
        }
    }

    public bool IsLevelUp
    {
        get{
            return m_isLevelUp;
        }

        set{
            m_isLevelUp = value;
        }
    }

    public void RestoreRobotPack(string productIdentifier)
    {
        
        // Order matters: the fixed identifiers win, then old identifiers, then current ones; each
        // step returns once it has matched.
        if(CheckOldVersionGenOneRobotAPack(productIdentifier))
           return;
           
        // A pack whose old product or old offer id matches gets fully upgraded robots; if that
        // pack is already marked bought, restoring continues to the current-id search below.
        int index = m_robotPacksList.FindIndex((RobotsPackData a) => 
                                            {return ((a.OldRobotProductID == productIdentifier)|| (a.OldRobotOfferProductID == productIdentifier));});
        
        if(index >= 0 && GiveFullUpgradedRobotToUser(index))
        {
            return;
        }

        // Falls back to matching the current product or offer id and grants base robots; when
        // neither search matches, nothing is granted.
        index = m_robotPacksList.FindIndex((RobotsPackData a)=> 
                                            {return ((a.RobotsProductID ==  productIdentifier) || (a.RobotsOfferProductID == productIdentifier));});
        if(index >= 0)
        {
            GiveBaseRobotToUser(index);
        }    
    }

    public eRobotPackBought IsRobotPackBought(string bundleName)
    {
        // Unset keys read as NO, so a bundle counts as bought only after SetRobotPackBuyStatus has
        // written YES for it.
        int value = CustomPlayerPref.GetInt(Key_RobotsPack+bundleName, (int)eRobotPackBought.NO);
        return (eRobotPackBought)value;
    }

    public void SetRobotPackBuyStatus(string bundleName)
    {
        // Only ever writes YES; nothing in this class clears the flag.
        CustomPlayerPref.SetInt(Key_RobotsPack+bundleName, (int)eRobotPackBought.YES);
    }
}
