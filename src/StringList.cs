/*
 * Wraps a list of strings with a checked indexer: reads outside 0 to Count-1 throw UnityException,
 * a write at index Count appends, and other out-of-range writes are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class StringList
{
	private List<string> m_list;

	public StringList ()
	{
		m_list = new List<string> ();
	}

	public string this [int index] {
		get {
			if (index >= 0 && index < m_list.Count)
				return m_list [index];
			else
				throw new UnityException ("Index out of Length");
		}
		set {
			if (index >= 0 && index < m_list.Count) {
				m_list [index] = value;
			} else if (index == m_list.Count) {
				m_list.Add (value);
			}
		}
	}

	public int Count {
		get {
			return m_list.Count;
		}
	}

	public void Add (string val)
	{
		m_list.Add (val);
	}
}
