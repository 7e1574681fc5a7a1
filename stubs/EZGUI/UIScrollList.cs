// Replacement for the EZ GUI asset: UIScrollList and UIListItemContainer, a scrolling list holding a real item list.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A list item: a GameObject whose children make up the item.</summary>
public class UIListItemContainer : MonoBehaviour, IUIListObject, IUIContainer
{
}

/// <summary>
/// Keeps its items in order (added items are parented under the list) and a scroll position from 0 to 1.
/// Layout is visual only, so positioning does nothing.
/// </summary>
public class UIScrollList : MonoBehaviour, IUIObject
{
	/// <summary>Items placed under the list in the scene; added to the list at Start.</summary>
	public GameObject[] sceneItems = new GameObject[0];
	public bool touchScroll = true;

	private List<IUIListObject> m_items = new List<IUIListObject>();
	private float m_scrollPos;
	private bool m_sceneItemsAdded;

	private void Start()
	{
		AddSceneItems();
	}

	private void AddSceneItems()
	{
		if (m_sceneItemsAdded)
			return;
		m_sceneItemsAdded = true;
		foreach (GameObject go in sceneItems)
		{
			if (go != null)
				AddItem(go);
		}
	}

	public int Count
	{
		get
		{
			m_items.RemoveAll(i => (i as UnityEngine.Object) == null);
			return m_items.Count;
		}
	}

	/// <summary>Scroll position, 0 (start) to 1 (end).</summary>
	public float ScrollPosition
	{
		get { return m_scrollPos; }
		set { ScrollListTo(value); }
	}

	public IUIListObject GetItem(int index)
	{
		if (index < 0 || index >= Count)
			return null;
		return m_items[index];
	}

	/// <summary>Adds a GameObject as the last item (it becomes a list item container if it is none).</summary>
	public IUIListObject AddItem(GameObject itemGO)
	{
		IUIListObject item = ToListObject(itemGO);
		InsertItem(item, m_items.Count);
		return item;
	}

	public void AddItem(IUIListObject item)
	{
		InsertItem(item, m_items.Count);
	}

	public void InsertItem(IUIListObject item, int position)
	{
		if (item == null)
			return;
		m_items.Remove(item);
		position = Math.Max(0, Math.Min(position, m_items.Count));
		m_items.Insert(position, item);
		item.transform.parent = transform;
	}

	/// <summary>Makes a copy of prefab and adds it as the last item.</summary>
	public IUIListObject CreateItem(GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab);
		if (go == null)
			return null;
		return AddItem(go);
	}

	public void RemoveItem(int index, bool destroy)
	{
		if (index < 0 || index >= Count)
			return;
		IUIListObject item = m_items[index];
		m_items.RemoveAt(index);
		if (destroy)
			UnityEngine.Object.Destroy(item.gameObject);
		else
			item.transform.parent = null;
	}

	public void RemoveItem(IUIListObject item, bool destroy)
	{
		RemoveItem(m_items.IndexOf(item), destroy);
	}

	public void ClearList(bool destroy)
	{
		while (Count > 0)
			RemoveItem(0, destroy);
		m_scrollPos = 0f;
	}

	public void ScrollListTo(float pos)
	{
		m_scrollPos = Math.Max(0f, Math.Min(1f, pos));
	}

	/// <summary>Scrolls so that item is in view (its share of the list); the scroll time is not waited for.</summary>
	public void ScrollToItem(IUIListObject item, float scrollTime)
	{
		int i = m_items.IndexOf(item);
		if (i < 0)
			return;
		ScrollListTo(Count > 1 ? i / (float)(Count - 1) : 0f);
	}

	public void ScrollToItem(int index, float scrollTime)
	{
		ScrollToItem(GetItem(index), scrollTime);
	}

	public void PositionItems()
	{
	}

	public void RepositionItems()
	{
	}

	private static IUIListObject ToListObject(GameObject go)
	{
		if (go == null)
			return null;
		UIListItemContainer c = go.GetComponent<UIListItemContainer>();
		if (c == null)
			c = go.AddComponent<UIListItemContainer>();
		return c;
	}
}
