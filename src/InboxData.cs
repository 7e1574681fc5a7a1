/*
 * Turns inbox records from a GameSparks response into read-only objects. InboxData makes one
 * InboxItem per list entry in the same order, and each item copies its fields once in the
 * constructor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class InboxItem
{
	protected string	m_itemId;
	protected string	m_messageTitle;
	protected string	m_messageDesc;
	protected string	m_iosLink;
	protected string	m_androidLink;
	protected string	m_otherPlatformLink;
	protected string	m_action;

	public InboxItem(Dictionary<string, object> data)
	{
		if (data != null)
		{
			// The record id is nested as a dictionary under "_id", with the value under "$oid". A
			// missing key throws from the dictionary indexer.
			Dictionary<string, object> id = data["_id"] as Dictionary<string, object>;
			m_itemId 			= id["$oid"].ToString();
			// Convert.ToString returns an empty string for a null value, so a present-but-null
			// field becomes "" rather than null.
			m_messageTitle 		= Convert.ToString(data["messageTitle"]);
			m_messageDesc 		= Convert.ToString(data["messageDesc"]);   		
			m_iosLink 			= Convert.ToString(data["iosLink"]);   		
			m_androidLink 		= Convert.ToString(data["androidLink"]);   		
			m_otherPlatformLink = Convert.ToString(data["otherPlatformLink"]);   		
			m_action 			= Convert.ToString(data["action"]);   		
		}
	}

	public override string ToString ()
	{
		return string.Format ("[InboxItem: ItemId={0}, MessageTitle={1}, MessageDesc={2}, IOSLink={3}, AndroidLink={4}, OtherPlatformLink={5}, Action={6}]", ItemId, MessageTitle, MessageDesc, IOSLink, AndroidLink, OtherPlatformLink, Action);
	}
	
	public string ItemId
	{
		get
		{
			return m_itemId;
		}
	}
	
	public string MessageTitle
	{
		get
		{
			return m_messageTitle;
		}
	}

	public string MessageDesc
	{
		get
		{
			return m_messageDesc;
		}
	}

	public string IOSLink
	{
		get
		{
			return m_iosLink;
		}
	}

	public string AndroidLink
	{
		get
		{
			return m_androidLink;
		}
	}

	public string OtherPlatformLink
	{
		get
		{
			return m_otherPlatformLink;
		}
	}

	public string Action
	{
		get
		{
			return m_action;
		}
	}
}

public class InboxData
{
	private List<InboxItem> m_itemList = new List<InboxItem>();
	
	public InboxData()
	{
	}
	
	public InboxData(List<object> log)
	{
		foreach (var item in log)
		{
			// An entry that is not a Dictionary<string, object> becomes null through the `as`
			// cast, giving an item whose fields all stay null.
			m_itemList.Add(new InboxItem(item as Dictionary<string, object>));
		}
	}
	
	public override string ToString ()
	{
		return string.Format ("Item Count : {0}", m_itemList.Count);
	}
	
	public List<InboxItem> ItemList
	{
		get
		{
			// Returns the list itself, so changes made by callers change this inbox.
			return m_itemList;
		}
	}
}
