/*
 * Shows one support card tile and hides or shows its tick mark, badge and selection frame by
 * moving them between the "GUI" and "HideGUI" layers, recursively over their children.
 * SetBasicInfo binds a SupportCardData by name and loads the card textures. UpdateCardStatusInfo
 * then shows the tick only for owned cards and resets the badge and frame. The IMenuScreen members
 * do nothing here.
 */
using UnityEngine;
using System;

public class SupportCardInfo : MenuBaseScreen, IMenuScreen {

	private UIButton m_cardImage;
	private UIButton m_selectedFrame;
	private UIButton m_tickMark;
	private UIButton m_badge;

	/// <summary>
	/// Set by SetBasicInfo; UpdateCardStatusInfo looks this name up in the owned card list.
	/// </summary>
	public string CardName { set; get; }

	private void Awake() {
		base.Awake();
		GetAllHandler();
	}

	// Use this for initialization
	private void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	private void Update () {
		base.Update();
	}

	public void GetAllHandler() {
		m_cardImage = transform.Find("card_image").GetComponent<UIButton>();
		m_selectedFrame = transform.Find("card_image/selected_frame").GetComponent<UIButton>();
		m_tickMark = transform.Find("card_image/check_button").GetComponent<UIButton>();
		m_badge = transform.Find("card_image/badge").GetComponent<UIButton>();
	}


	/// <summary>
	/// Resets the tile to its plain state. The tick follows ownership, and the badge and frame are
	/// always hidden until EnableBadge or EnableFrame turn them back on.
	/// </summary>
	public void UpdateCardStatusInfo() {
		if (SupportCardManager.Instance.OwnedCards.Contains(CardName) == true) {
			ChangeLayersRecursively(m_tickMark.transform, "GUI");
		} else {
			ChangeLayersRecursively(m_tickMark.transform, "HideGUI");
		}
		ChangeLayersRecursively(m_badge.transform, "HideGUI");
		ChangeLayersRecursively(m_selectedFrame.transform, "HideGUI");
	}

	/// <summary>
	/// Shows the tick without checking ownership, for a card the caller has just bought.
	/// </summary>
	public void SetBoughtCardStatus() {
		ChangeLayersRecursively(m_tickMark.transform, "GUI");
	}

	public void EnableBadge(bool enable) {
		if (enable) {
			ChangeLayersRecursively(m_badge.transform, "GUI");
		} else {
			ChangeLayersRecursively(m_badge.transform, "HideGUI");
		}
	}

	/// <summary>
	/// Callers attach click handlers to the card image, since this class wires none itself.
	/// </summary>
	public UIButton GetClickableButton() {
		return m_cardImage;
	}

	public void EnableFrame(bool enable) {
		if (enable) {
			ChangeLayersRecursively(m_selectedFrame.transform, "GUI");
		} else {
			ChangeLayersRecursively(m_selectedFrame.transform, "HideGUI");
		}
	}

	public void SetBasicInfo(SupportCardData card) {
		CardName = card.CardName;
		// The GameObject is renamed to the card name, so the tile can be found by that name.
		gameObject.name = CardName;
		// Card textures are loaded from Resources at support_cards/ plus the name, with a second
		// "_Alpha" texture for transparency.
		m_cardImage.GetComponent<Renderer>().material.mainTexture = Resources.Load("support_cards/" + CardName) as Texture;
		m_cardImage.GetComponent<Renderer>().material.SetTexture("_AlphaTex", Resources.Load("support_cards/" + CardName + "_Alpha") as Texture);
	}
	
	public void ShowScreen(bool immidiate = false) {
	}
	
	public new bool HideScreen(bool immidiate = false) {
		return true;
	}
	
	public new void UpdateScreen() {
	}


	public new string BackScreenName() {
		return string.Empty;
	}

	/// <summary>
	/// Visibility comes from the layer alone, so every descendant must move too, or child parts
	/// would stay visible.
	/// </summary>
	private void ChangeLayersRecursively(Transform trans, string layerName) {
		// convert the layer number into mask
		trans.gameObject.layer = LayerMask.NameToLayer(layerName);
		
		foreach(Transform child in trans) {
			ChangeLayersRecursively(child, layerName);
		}
	}
}
