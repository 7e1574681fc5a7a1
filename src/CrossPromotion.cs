using UnityEngine;

/// <summary>
/// Promotes the studio's other game from the garage. Instance is set in Awake, so without a
/// "CrossPromotion" object in the scene there is no promotion. ShowPromotion shows the offer once
/// per session; confirming opens the store page named by the text "cross_promotion_url".
/// </summary>
public class CrossPromotion : MonoBehaviour
{
	public static CrossPromotion Instance;

	private bool m_bIsShown;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	public void ShowPromotion()
	{
		string url = MenuBaseScreen.GetTextByTextID("cross_promotion_url");
		if (m_bIsShown || string.IsNullOrEmpty(url))
			return;

		m_bIsShown = true;
		GenericPopup.ShowPopup(MenuBaseScreen.GetTextByTextID("cross_promotion_heading"), MenuBaseScreen.GetTextByTextID("cross_promotion_msg"), string.Empty,
			MenuBaseScreen.GetTextByTextID("ok_text"), GenericPopup.PopupType.Confirm, (status) =>
			{
				Application.OpenURL(url);
			}, false);
	}
}
