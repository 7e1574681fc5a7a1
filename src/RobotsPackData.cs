/*
 * Holds the fixed data of one robot pack: bundle names, regular, offer and older product IDs, the
 * offer percentage and the names of its three robots. Values are set once in the constructor and
 * exposed only through getters, so an instance never changes after creation.
 */
using System.Xml.XPath;
using UnityEngine;

public class RobotsPackData
{    
    private string m_strRobotsBundleName;
    private string m_strRobotsProductID;
    private string m_strRobotsOfferBundleName;
    private string m_strRobotsOfferProductID;
    private string m_strOldRobotProductID;
    private string m_strOldRobotOfferProductID;
    private int m_iOfferPercentage;
    private string m_strRobotName1;
    private string m_strRobotName2;
    private string m_strRobotName3;
        

    /// <summary>
    /// Stores each argument as given with no checks. Null or empty values pass straight through to
    /// readers such as RobotPackInfo, which builds text keys and store lookups from them.
    /// </summary>
    public RobotsPackData(string bundleName,string productID,string offerBundleName,string offerProductID,string oldProductID,string oldOfferProductID, int offerPercentage,string robotName1 ,string robotName2,string robotName3)
    {
        m_strRobotsBundleName = bundleName;
        m_strRobotsProductID = productID;
        m_strRobotsOfferBundleName = offerBundleName;
        m_strRobotsOfferProductID = offerProductID;
        m_strOldRobotProductID = oldProductID;
        m_strOldRobotOfferProductID = oldOfferProductID;
        m_iOfferPercentage = offerPercentage;
        m_strRobotName1 = robotName1;
        m_strRobotName2 = robotName2;
        m_strRobotName3 = robotName3;
    }
    public string RobotsBundleName
    {
        get 
        {
            return m_strRobotsBundleName;
        }
    }
    public string RobotsProductID
    {
        get
        {
            return m_strRobotsProductID;
        }
    }
    public string RobotsOfferBundleName
    {
        get
        {
            return m_strRobotsOfferBundleName;
        }
    }
    public string RobotsOfferProductID
    {
        get
        {
            return m_strRobotsOfferProductID;
        }
    }
    public string OldRobotProductID
    {
        get
        {
            return m_strOldRobotProductID;
        }
    }
    public string OldRobotOfferProductID
    {
        get
        {
            return m_strOldRobotOfferProductID;
        }
    }
    /// <summary>
    /// Whole-number percentage that RobotPackInfo shows in the discount title with a percent sign
    /// appended.
    /// </summary>
    public int OfferPercentage
    {
        get
        {
            return m_iOfferPercentage;
        }
    }
    /// <summary>
    /// RobotName1 to RobotName3 fill the pack's three robot slots in order, and each also builds a
    /// robot_name_ text key.
    /// </summary>
    public string RobotName1
    {
        get
        {
            return m_strRobotName1;
        }
    }
    public string RobotName2
    {
        get
        {
            return m_strRobotName2;
        }
    }
    public string RobotName3
    {
        get
        {
            return m_strRobotName3;
        }
    }    
}
