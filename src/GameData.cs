/*
 * Serializable key-value record that Unity can save with its owner. The key is fixed at
 * construction, while the string value and its eValueType tag can be changed later.
 */
using UnityEngine;

[System.Serializable]
public class GameData
{
    [SerializeField]
    private string m_key;
    [SerializeField]
    private string m_value;
    [SerializeField]
    private eValueType m_valueType;

    public GameData(string key, string value, eValueType valueType)
    {
        m_key = key;
        m_value = value;
        m_valueType = valueType;
    }

    public string KEY
    {
        get { return m_key; }
    }

    public string VALUE
    {
        get { return m_value; }
        set { m_value = value; }
    }

    public eValueType VALUE_TYPE
    {
        get { return m_valueType; }
        set { m_valueType = value; }
    }
}
