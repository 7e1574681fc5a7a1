/*
 * Credits popup that scrolls a list of names automatically. On Awake it reads the data/credits
 * text resource and adds one list item per line. ShowScreen rewinds the list to the top and starts
 * scrolling. Update advances the position each frame and closes the popup once it passes the end.
 * Closing by tap or by reaching the end returns to the settings popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CreditsPopUp : MenuBaseScreen, IMenuScreen
{
	UIButton m_trans;
	UIScrollList m_creditScrollList;
	List<string> m_creditsNameList;
	bool isCreditScrolling = false;
	float m_fScrollPosY;
	/// <summary>
	/// Scroll positions run from 0 to 1, so at 0.1 the end is reached after the summed DeltaTime
	/// reaches 10.
	/// </summary>
	public float scrollSpeed = 0.1f;
	
	#region MonoBehaviour Methods
	
	protected override void Awake()
	{
		base.Awake();
		GetAllHandler();
	}
	
	// Use this for initialization
	protected override void Start()
	{
		base.Start();
	} // End of Start
	
	// Update is called once per frame
	protected override void Update()
	{
		base.Update();
		
		if (isCreditScrolling) {
			m_fScrollPosY += scrollSpeed * DeltaTime;
			m_creditScrollList.ScrollListTo(m_fScrollPosY);
			// Past the end of the list, the popup closes itself.
			if(m_fScrollPosY > 1f){
				CloseCreditPopUp();
			}
		}
		
	} // End of Update
	#endregion
	#region PublicMethods
	public void GetAllHandler()
	{
		m_trans = this.transform.Find("credits/trans").GetComponent<UIButton>();
		m_creditScrollList = this.transform.Find ("credits/credit_list").GetComponent<UIScrollList> ();
		m_trans.SetValueChangedDelegate(CloseButtonDelegate);
		ReadData();
		CreateList();
	}
	
	/// <summary>
	/// Shows the screen.
	/// </summary>
	/// <param name="immidiate">If set to <c>true</c> immidiate.</param>
	public void ShowScreen(bool immidiate = false)
	{
		gameObject.SetActive(true);
		m_fScrollPosY = ZERO_I;
		m_creditScrollList.ScrollListTo(m_fScrollPosY);
		isCreditScrolling = true;
	}
	
	/// <summary>
	/// Hides the screen.
	/// </summary>
	/// <param name="immidiate">If set to <c>true</c> immidiate.</param>
	public bool HideScreen(bool immidiate = false)
	{
		this.gameObject.SetActive(false);
		return true;
	}
	
	public void UpdateScreen()
	{		
	}
	
	public string BackScreenName()
	{
		return string.Empty;
	}
	#endregion 
	#region PrivateMethods
	private void CloseButtonDelegate(IUIObject obj)
	{
		CloseCreditPopUp();
		
	}
	
	void CloseCreditPopUp()
	{
		// Scrolling stops first so that Update no longer advances the position or closes the popup
		// again.
		isCreditScrolling = false;
		MenuControllerObject.UserDataScreenObject.ShowScreen(false);
		MenuControllerObject.ShowPopupScreen("SettingsPopupScreen");
	}

	void ReadData()
	{
		m_creditsNameList = new List<string>();
		TextAsset csvFile  =  (TextAsset)Resources.Load("data/credits");
		// Lines are split on '\n' only, so a trailing '\r' or an empty last line becomes part of
		// the list.
		string[] records = csvFile.text.Split(new char[]{'\n'});
		foreach (string record in records) {
			// Any line with a '#' anywhere in it is skipped.
			if(record.Contains("#"))
				continue ;	
			m_creditsNameList.Add(record) ;
		}
	}

	void CreateList()
	{
		for (int i = 0; i < m_creditsNameList.Count; i++) {
			// Each name gets its own container carrying UIListItemContainer so the scroll list can
			// hold it.
			GameObject container = new GameObject ("credit_container");
			container.AddComponent<UIListItemContainer>();
			GameObject credits = Instantiate (Resources.Load ("menu_prefabs/CreditNames")) as GameObject;
			credits.GetComponent<SpriteText> ().Text = m_creditsNameList [i];
			credits.transform.parent = container.transform;
			m_creditScrollList.AddItem (container);
			// Items are re-positioned after every add, so layout matches the list as it grows.
			m_creditScrollList.PositionItems ();
		}
	}
	public List<string> CreditList {
		get{ return m_creditsNameList; }
	}
	#endregion
}
