/*
 * Works out the player's generation and tier from the current progression level, using a
 * level-to-generation table loaded once from a text resource. Robot generation strings are parsed
 * into the same enum, so callers can check whether the player has reached a robot's generation.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerGeneration
{
    static PlayerGeneration m_instance;

    eGenerationType m_playerCurrentGen = eGenerationType.G_I;
    /// <summary>
    /// Maps a level threshold to the generation that applies up to and including that level, as
    /// read from the resource.
    /// </summary>
    Dictionary<int, eGenerationType> m_data = new Dictionary<int, eGenerationType>();

    PlayerGeneration()
    {
        ReadCurrentGeneration();
    }

    public static PlayerGeneration Instance
    {
        get
        {
            if (m_instance == null)
                m_instance = new PlayerGeneration();

            return m_instance;
        }
    }


    /// <summary>
    /// Returns the value of the first entry, in dictionary enumeration order, whose key is at least
    /// the current level. If no entry matches, it falls back to G_I.
    /// </summary>
    public eGenerationType PlayerCurrentGen
    {
        get 
        {
            foreach (KeyValuePair<int, eGenerationType> item in m_data)
            {
                if (PlayerProgression.Instance.CurrentProgressionLevel <= item.Key)
                {
                    m_playerCurrentGen = item.Value;
                    return m_playerCurrentGen;
                }
            }

            m_playerCurrentGen = eGenerationType.G_I;
            return m_playerCurrentGen;
        }
    }
    /// <summary>
    /// Any generation without its own case, G_I included, maps to TIER_I.
    /// </summary>
    public eTierType CurrentTier
    {
        get 
        {
            eTierType tier = eTierType.TIER_I;
            switch (PlayerCurrentGen)
            {
                case eGenerationType.G_II: tier = eTierType.TIER_II;break;
                case eGenerationType.G_III: tier = eTierType.TIER_III; break;
                case eGenerationType.G_IV: tier = eTierType.TIER_IV; break;
            }

            return tier;
        }
    }


    /// <summary>
    /// Each line is read as "level,generation". Lines containing '#' anywhere, or only whitespace,
    /// are skipped. A repeated level makes Dictionary.Add throw, and the constructor has already
    /// called this once.
    /// </summary>
    public void ReadCurrentGeneration()
    {
        TextAsset asset = (TextAsset)Resources.Load("data/player_gen");
        string[] lines = asset.text.Split('\n');
        foreach (string line in lines)
        {
            if (line.Contains("#") || string.IsNullOrEmpty(line.Trim())) continue;

            string[] words = line.Split(',');
            int level = int.Parse(words[0].Trim());
            eGenerationType gen = (eGenerationType)System.Enum.Parse(typeof(eGenerationType), words[1].ToUpper().Trim());

            m_data.Add(level, gen);
        }
    }

    /// <summary>
    /// The chosen separator becomes '_' and the text is upper-cased, so "g ii" becomes G_II. The
    /// result compares by enum order. Unknown names make Enum.Parse throw.
    /// </summary>
    public bool CheckRobotsGeneration(string robotGen, char ch = ' ')
    {
        string gen = robotGen.Replace(ch, '_').ToUpper();
        eGenerationType robotGenType = (eGenerationType)System.Enum.Parse(typeof(eGenerationType), gen);

        if (PlayerCurrentGen >= robotGenType)
            return true;

        return false;
    }

    /// <summary>
    /// Parses the text exactly as given and is case-sensitive, unlike the overload with a
    /// separator.
    /// </summary>
    public eGenerationType GetGenerationFromString(string robotGen)
    {
        return (eGenerationType)System.Enum.Parse(typeof(eGenerationType), robotGen);
    }
    public eGenerationType GetGenerationFromString(string robotGen, char ch)
    {
        string gen = robotGen.Replace(ch, '_').ToUpper();
        return (eGenerationType)System.Enum.Parse(typeof(eGenerationType), gen);
    }
}
