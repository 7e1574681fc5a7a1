/*
 * Keeps game values in memory as a list of GameData key/value/type entries behind a lazily created
 * singleton. Every operation finds its entry with a linear FindIndex on KEY, so only the first
 * match counts and each call costs time proportional to the list size. Lookups on a missing key
 * return empty or default results instead of throwing.
 */
using System.Collections.Generic;
using UnityEngine;

public class FileSystem
{
    /// <summary>
    /// Static counter of SetKey calls, reset to zero when the instance is created.
    /// </summary>
    private static int m_iUpdateDataListCount;
    public List<GameData> m_gameDataList = new List<GameData>();
    public List<GameData> GameDataList
    {
        get { return m_gameDataList; }
        set { m_gameDataList = value; }
    }
    private int m_iMaxCount = 10;
    private FileSystem()
    {
        m_iUpdateDataListCount = 0;
    }
    private static FileSystem m_instance = null;
    public static FileSystem Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new FileSystem();
            }
            return m_instance;
        }
    }

    public void SetKey(string key, string value, eValueType valueType)
    {
        // For an existing key only VALUE is replaced. The valueType passed now is ignored, so the
        // entry keeps its first type.
        int iIndex = m_gameDataList.FindIndex(a => a.KEY == key);
        if (iIndex != -1)
        {
            m_gameDataList[iIndex].VALUE = value;
        }
        else
        {
            m_gameDataList.Add(new GameData(key, value, valueType));
        }
        m_iUpdateDataListCount++;
    }

    public string GetValue(string key)
    {
        int iIndex = m_gameDataList.FindIndex(a => a.KEY == key);
        if (iIndex != -1)
        {
            return m_gameDataList[iIndex].VALUE;
        }
        // A missing key returns string.Empty, which looks the same as a stored empty value. Use
        // HasKey to tell the two apart.
        return string.Empty;
    }

    public eValueType GetValueType(string key)
    {
        int iIndex = m_gameDataList.FindIndex(a => a.KEY == key);
        if (iIndex != -1)
        {
            return m_gameDataList[iIndex].VALUE_TYPE;
        }
        // A missing key gives TYPE_NONE.
        return eValueType.TYPE_NONE;
    }

    public bool HasKey(string key)
    {
        int iIndex = m_gameDataList.FindIndex(a => a.KEY == key);
        if (iIndex != -1)
        {
            return true;
        }
        return false;
    }

    public void Delete(string key)
    {
        int iIndex = m_gameDataList.FindIndex(a => a.KEY == key);
        if (iIndex != -1)
        {
            m_gameDataList.RemoveAt(iIndex);
        }
    }

    public void DeleteAll()
    {
        int iCount = m_gameDataList.Count;
        // Empties the list but leaves the update counter unchanged.
        m_gameDataList.RemoveRange(0, iCount);
    }
}
