/*
 * Loads a comma-separated league table from the Resources text asset "data/map/league" once, when
 * the lazily created singleton is first read through Instance. Each data row becomes a MapData
 * entry, and boss rows also add a BossBonusData entry. Both lists are filled in file order inside
 * the private constructor and then handed out by reference, so every caller shares the same lists.
 * Any malformed row throws out of that first Instance access.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;

public class MapScreenManager
{
    /// <summary>
    /// Set on the first Instance read and reused after that.
    /// </summary>
    static MapScreenManager m_instance;

    /// <summary>
    /// Holds one entry per data row, in file order; GetFightType relies on level N sitting at index
    /// N-1.
    /// </summary>
    List<MapData> m_mapDataList = new List<MapData>();

    /// <summary>
    /// Only boss rows add here, so its indices do not line up with m_mapDataList.
    /// </summary>
    List<BossBonusData> m_bossBonusDataList = new List<BossBonusData>() ;

    private MapScreenManager()
    {
        ReadTextFile();
    }

    void ReadTextFile()
    {
        TextAsset walletDataTextFile = (TextAsset)Resources.Load("data/map/league", typeof(TextAsset));
        string s = walletDataTextFile.text;
        string[] delim = { "\n" };
        string[] tokens = s.Split(delim, StringSplitOptions.None);
        foreach (string str in tokens)
        {
            // A line containing '#' anywhere is skipped whole, not just from the '#' onward. Blank
            // lines are skipped too. Trimming also strips a trailing '\r' that splitting on "\n"
            // leaves on CRLF files.
            if (str.Trim().Contains("#") || string.IsNullOrEmpty(str.Trim()))
            {
                continue;
            }
            // Columns 4 and 5 are read only for boss rows further down. Column 22 is optional.
            string[] baseTokens = str.Split(',');
            int levelNum = int.Parse(baseTokens[0].Trim());
            // Enum.Parse is case-sensitive by default, so the text is upper-cased first; "boss"
            // matches BOSS.
            eFightType fightType = (eFightType)Enum.Parse(typeof(eFightType), baseTokens[1].ToUpper().Trim());

            string bossName = baseTokens[2].Trim();
            
            string ownerName= baseTokens[3].Trim();
            
            // Invariant culture makes "1.5" parse the same on devices whose locale uses a comma as
            // the decimal separator.
            float fightTime = float.Parse(baseTokens[6].Trim(), CultureInfo.InvariantCulture);
            string opponentName= baseTokens[7].Trim();
            float health= float.Parse(baseTokens[8].Trim(), CultureInfo.InvariantCulture);
            float lightDamage= float.Parse(baseTokens[9].Trim(), CultureInfo.InvariantCulture);
            float heavyDamage= float.Parse(baseTokens[10].Trim(), CultureInfo.InvariantCulture);
            float criticatlHit= float.Parse(baseTokens[11].Trim(), CultureInfo.InvariantCulture);
            float speed= float.Parse(baseTokens[12].Trim(), CultureInfo.InvariantCulture);
            float revengeDamage= float.Parse(baseTokens[13].Trim(), CultureInfo.InvariantCulture);

            int fightWinReward= int.Parse(baseTokens[14].Trim());
            int fullStarReward= int.Parse(baseTokens[15].Trim());
            int replayReward= int.Parse(baseTokens[16].Trim());
            int loseReward= int.Parse(baseTokens[17].Trim());

            string arena = baseTokens[18].Trim();
            string aifile = baseTokens[19].Trim();
            int smartLevelUpPoints= int.Parse(baseTokens[20].Trim());
            int smartLevelDownPoints= int.Parse(baseTokens[21].Trim());
            string opponentTauntId = string.Empty;
            // A row with exactly 22 columns keeps an empty taunt id.
            if (baseTokens.Length > 22)
            {
                opponentTauntId = baseTokens[22].Trim();
            }

            MapData mapData = new MapData(levelNum, fightType, bossName, ownerName, fightTime, opponentName, health, lightDamage, heavyDamage, criticatlHit, speed,
                revengeDamage, fightWinReward, fullStarReward, replayReward, loseReward, arena, aifile, smartLevelUpPoints, smartLevelDownPoints, opponentTauntId);
            m_mapDataList.Add(mapData);

            if (fightType == eFightType.BOSS)
            {
                // These columns are not trimmed, but int.Parse's default style allows surrounding
                // whitespace.
                int timeInSec = int.Parse(baseTokens[4]);
                int goldReward = int.Parse(baseTokens[5]);

                BossBonusData bossBonusData = new BossBonusData(levelNum, timeInSec, goldReward);
                m_bossBonusDataList.Add(bossBonusData);
            }
        }
    }

    eFightType GetFightType(int progressionLevel)
    {
        // Levels are 1-based, so level 1 reads index 0; level 0 or a level past the row count
        // throws ArgumentOutOfRangeException.
        int levelIndex = progressionLevel - 1;
        return m_mapDataList[levelIndex].FightType;
    }

    public static MapScreenManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new MapScreenManager();
            }
            return m_instance;
        }
    }
    
    public List<MapData> MapDataList
    {
        get { return m_mapDataList; }
    }

    public List<BossBonusData> BossBonusDataList
    {
        get { return m_bossBonusDataList; }
    }
}
