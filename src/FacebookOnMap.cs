/*
 * Places profile pictures of Facebook friends on map nodes that match their saved score, and shows
 * the player's own picture. Update polls a flag on the FacebookScript singleton. When the flag is
 * set, CheckFacebookConditions builds the friend images once per valid session, or destroys them
 * and restores a default thumbnail when the session is invalid. MakeFriendList groups friends by
 * score into NodeData entries and starts one SetFriendData coroutine per friend. Each coroutine
 * places a prefab beside the node's level badge and downloads the picture into it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FacebookOnMap : MenuBaseScreen
{
	GameObject facebookImagePrefab;
	private List<GameObject> friendList = new List<GameObject>();
	/// <summary>
	/// Set after MakeFriendList so that repeated flag events in one valid session do not place the
	/// images again; cleared when the session is invalid.
	/// </summary>
	bool isFriendListCreated;
	Transform mapParent;
	MapScreen MapScreenObject;
	/// <summary>
	/// One entry per distinct friend score; SetFriendData reads entries by their position in this
	/// list.
	/// </summary>
	List<NodeData> mapNodeFriends = new List<NodeData>();
	/// <summary>
	/// The X offset and Z position are fixed; SetFriendImagePosition overwrites the Y offset on
	/// every call.
	/// </summary>
	float m_fImageOffsetX = 1.2f;
	float m_fImageOffsetY = 0.7f;
	private float m_fImageZPos = -3.0f;
	void Awake()
	{	
		if(facebookImagePrefab == null)
		{
			facebookImagePrefab = Resources.Load("menu_prefabs/FacebookImage") as GameObject;
		}
		MapScreenObject = transform.GetComponent<MapScreen>();
		mapParent        = transform.Find("BC/map");
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(FacebookScript.Instance.isFriendListGet)
		{
			CheckFacebookConditions();
			// Clearing the flag here makes the conditions run once per delivery rather than every
			// frame.
			FacebookScript.Instance.isFriendListGet = false;
		}
	}

	/// <summary>
	/// Anchors on the "levelnum_bg" child of the node. A lone friend goes right 1.2 and down 0.5;
	/// of two friends, index 0 goes down 0.5 and index 1 up 0.9. Example: badge at (2,3,0), second
	/// of two, gives (3.2,3.9,-3). Other counts return the badge position, but NodeData holds at
	/// most two friends, so only 0 and 1 occur.
	/// </summary>
	Vector3 SetFriendImagePosition(int friendLevel, int friendCount, bool nodeHasTwoFriends)
	{
		Vector3 setPos = MapScreenObject.MapNodeList[friendLevel].GetChild(0).Find("levelnum_bg").position;
		
		if(!nodeHasTwoFriends)
		{
			m_fImageOffsetY = 0.5f;
			setPos = new Vector3(setPos.x + m_fImageOffsetX, setPos.y - m_fImageOffsetY, m_fImageZPos);
			
			return setPos;
		}
		
		switch(friendCount)
		{
			case 0:
				m_fImageOffsetY = 0.5f;
				setPos = new Vector3(setPos.x + m_fImageOffsetX, setPos.y - m_fImageOffsetY, m_fImageZPos);
				break;
			case 1:
				m_fImageOffsetY = 0.9f;
				setPos = new Vector3(setPos.x + m_fImageOffsetX, setPos.y + m_fImageOffsetY, m_fImageZPos);
				break;
		}
		
		return setPos;
	}

	public void CheckFacebookConditions()
	{
		if(FacebookScript.Instance.IsSessionValid())
		{
			if(!isFriendListCreated)
			{
				MakeFriendList();
				isFriendListCreated = true;
			}
		}
		else
		{
			if(friendList.Count > 0)
			{
				DeleteFriendList();
			}

			isFriendListCreated = false;
			// Without a valid session the player's picture falls back to the "player_thumb"
			// resource.
			MapScreenObject.SetPlayerImage(Resources.Load("player_thumb") as Texture2D);
		}
	}	
	
	/// <summary>
	/// Shows the taunt popup for the first friend other than the player whose score equals the
	/// current level minus one, then returns true. For example, level 8 matches a score of "7". A
	/// score that is not an integer makes int.Parse throw.
	/// </summary>
	public bool BeatFriend()
	{
		if(FacebookScript.Instance.IsSessionValid())
		{
			int levelNum = FacebookScript.Instance.FacebookPlayingGameFriendsList.data.Count;
			for(int i = 0; i < levelNum; i++)
			{
				Prime31.FriendData friendData = FacebookScript.Instance.FacebookPlayingGameFriendsList.data[i];
				if(FacebookScript.Instance.UserID == friendData.user.id) continue;

				if(int.Parse(friendData.score.Trim()) == PlayerProgression.Instance.CurrentProgressionLevel - 1)
				{
					MenuControllerObject.ShowPopupScreen("FriendTauntPopUp");
					MenuControllerObject.FriendTauntPopUp.SetPopUpData(friendData.user.name);
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Requests the image URL of the first friend other than the player whose score equals the
	/// current level exactly, and stops after that one.
	/// </summary>
	public void GetFriendInfo()
	{
		if(FacebookScript.Instance.IsSessionValid())
		{
			int levelNum = FacebookScript.Instance.FacebookPlayingGameFriendsList.data.Count;
			for(int i = 0; i < levelNum; i++)
			{
				Prime31.FriendData friendData = FacebookScript.Instance.FacebookPlayingGameFriendsList.data[i];
				if(FacebookScript.Instance.UserID == friendData.user.id) continue;

				if(int.Parse(friendData.score.Trim()) == PlayerProgression.Instance.CurrentProgressionLevel)
				{
					FacebookScript.Instance.GetFriendImageURL(friendData.user.id);
					break;
				}
			}
		}
	}
	
	public void MakeFriendList()
	{
		friendList = new List<GameObject>();
		mapNodeFriends = new List<NodeData>();
		
		FacebookScript.Instance.GetFriendList();
		int levelNum = FacebookScript.Instance.FacebookPlayingGameFriendsList.data.Count;
		for(int i = 0; i < levelNum; i++)
		{		
			Prime31.FriendData friendData = FacebookScript.Instance.FacebookPlayingGameFriendsList.data[i];

			if(FacebookScript.Instance.UserID == friendData.user.id)
			{
				// The player's own entry loads their picture and is not placed on the map.
				StartCoroutine("SetMyImage", i);
				continue;
			}
			
			// Friends are grouped by parsed score, so two friends with score 12 share one
			// NodeData. A third friend with that score is dropped by AddFriendImageURL.
			int findIndex = mapNodeFriends.FindIndex(delegate(NodeData x) {return x.nodeID == int.Parse(friendData.score.Trim());});
			if(findIndex == -1)
			{
				NodeData nodeData = new NodeData();
				
				nodeData.nodeID = int.Parse(friendData.score.Trim());
				nodeData.AddFriendImageURL(friendData.user.id, friendData.user.picture.data.url);
				
				mapNodeFriends.Add(nodeData);
			}
			else
			{
				mapNodeFriends[findIndex].AddFriendImageURL(friendData.user.id, friendData.user.picture.data.url);
			}
		}
		
		for(int i = 0; i < mapNodeFriends.Count; i++)
		{
			bool nodeHasTwoFriends = false;
			
			if(mapNodeFriends[i].facebookFriends.Count > 1)
			{
				nodeHasTwoFriends = true;
			}
			
			for(int j = 0; j < mapNodeFriends[i].facebookFriends.Count; j++)
			{
				// The coroutine takes a single string, so the node index, friend index and
				// two-friend flag are joined with underscores, for example "3_1_True".
				StartCoroutine("SetFriendData", string.Format("{0}_{1}_{2}", i, j, nodeHasTwoFriends));
			}
		}
	}
	
	IEnumerator SetFriendData(string ids)
	{
		string[] lineSplits = ids.Split('_');
		int listIndex = int.Parse(lineSplits[0].Trim());
		int friendIndex = int.Parse(lineSplits[1].Trim());
		// bool.Parse accepts the "True" or "False" text that string.Format produced.
		bool nodeHasTwoFriends = bool.Parse(lineSplits[2].Trim());
		string url = mapNodeFriends[listIndex].facebookFriends[friendIndex].friendURL;
		int levelNum = mapNodeFriends[listIndex].nodeID;
		
		// Only node IDs of 60 or less get an image; higher ones end without placing anything.
		if(levelNum <= 60)
		{
			GameObject friendImg = Instantiate(facebookImagePrefab, SetFriendImagePosition(levelNum, friendIndex, nodeHasTwoFriends), Quaternion.identity) as GameObject;
			
			// The image is added before the download starts, so DeleteFriendList can reach it
			// while its texture is still loading.
			friendList.Add(friendImg);
			
			// The image takes the map's layer before it is parented under the map.
			Utility.ChangeLayersRecursively(friendImg.transform, mapParent.gameObject.layer);
			friendImg.transform.parent = mapParent;
			friendImg.transform.localRotation = Quaternion.AngleAxis(315, Vector3.right);

			WWW www = new WWW(url);
			yield return www;
			friendImg.GetComponent<Renderer>().material.mainTexture = www.texture;			
		}
	}
	
	IEnumerator SetMyImage(int index)
	{
		string url = FacebookScript.Instance.FacebookPlayingGameFriendsList.data[index].user.picture.data.url;
		WWW www = new WWW(url);
		yield return www;
		MapScreenObject.SetPlayerImage(www.texture);
	}
	
	/// <summary>
	/// Only destroys the objects; the list keeps its references until MakeFriendList replaces it.
	/// </summary>
	public void DeleteFriendList()
	{
		foreach(GameObject g in friendList)
		{
			Destroy(g);
		}
	}
}

[System.Serializable]
public class NodeData
{
	public int nodeID;
	public List<FriendOnMap> facebookFriends;
	
	public NodeData()
	{
		nodeID = 0;
		facebookFriends = new List<FriendOnMap>();
	}
	
	/// <summary>
	/// Keeps at most two friends per node and ignores any more.
	/// </summary>
	public void AddFriendImageURL(string fbFriendID, string fbFriendUrl)
	{
		if(facebookFriends.Count < 2)
			facebookFriends.Add(new FriendOnMap(fbFriendID, fbFriendUrl));
	}
}

public class FriendOnMap
{
	public string friendID;
	public string friendURL;
	
	public FriendOnMap(string id, string url)
	{
		friendID = id;
		friendURL = url;
	}
}
