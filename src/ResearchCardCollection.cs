/*
 * Keeps a list of this object's direct children. It can show one card by name while hiding all the
 * others, or hide a single card by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResearchCardCollection : MonoBehaviour
{
    private List<GameObject> m_cardList = new List<GameObject>();

    /// <summary>
    /// Children are collected only once, here, so children added later are not tracked.
    /// </summary>
    void Awake()
    {
        foreach (Transform child in transform)
        {
            m_cardList.Add(child.gameObject);
        }
    }

    public void EnableSelectedCardMesh(string cardName)
    {
        for (int i = 0; i < m_cardList.Count; ++i)
        {
            if (m_cardList[i].name == cardName)
            {
                m_cardList[i].SetActive(true);
            }
            else
            {
                m_cardList[i].SetActive(false);
            }
        }
    }

    public void DisableMesh(string cardName)
    {
        // Only the first child with that name is hidden. If no child matches, nothing happens.
        int index = m_cardList.FindIndex((GameObject a) => { return a.name == cardName; });
        if (index >= 0)
        {
            m_cardList[index].SetActive(false);
        }
    }
}
