using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Bridge between IAPManager and the platform's billing store (Billing.Store). A buy is sent to
/// the store and its answer comes back one frame later, as a store's would: a paid purchase goes to
/// IAPManager.PurchaseSuccessful, which grants the pack; a refused one closes the "processing"
/// popup and tells the player. Restore asks the store for the purchases it knows, hands each to
/// RobotPacksManager.RestoreRobotPack and reports through IAPManager.RestoreSuccessful. Made on
/// first use and kept across scenes.
/// </summary>
public class InAppPurchaseUnityNative : MonoBehaviour
{
	private static InAppPurchaseUnityNative m_instance;

	private bool m_bIsInitialized;
	private bool m_bIsPurchasing;

	public static InAppPurchaseUnityNative Instance
	{
		get
		{
			if (m_instance == null)
			{
				GameObject go = new GameObject("InAppPurchaseUnityNative");
				DontDestroyOnLoad(go);
				m_instance = go.AddComponent<InAppPurchaseUnityNative>();
			}

			return m_instance;
		}
	}

	public void Init()
	{
		m_bIsInitialized = true;
	}

	/// <summary>
	/// The store's localised price, or empty when the store does not know the product.
	/// </summary>
	public string GetProductPrice(string productId)
	{
		if (!m_bIsInitialized)
			return string.Empty;

		return Billing.Store.GetPrice(productId);
	}

	public string GetCurrencyCode()
	{
		return Billing.Store.CurrencyCode;
	}

	public void BuyProduct(string productId)
	{
		if (m_bIsPurchasing)
		{
			Debug.Log("InAppPurchaseUnityNative: a purchase is already running, " + productId + " refused");
			return;
		}

		StartCoroutine(Purchase(productId));
	}

	public void RestorePurchases()
	{
		StartCoroutine(Restore());
	}

	private IEnumerator Purchase(string productId)
	{
		m_bIsPurchasing = true;
		yield return null;
		m_bIsPurchasing = false;

		if (m_bIsInitialized && Billing.Store.Purchase(productId))
		{
			Debug.Log("InAppPurchaseUnityNative: purchase paid: " + productId);
			GenericPopup.HidePopup();
			IAPManager.Instance.PurchaseSuccessful(productId);
		}
		else
		{
			Debug.Log("InAppPurchaseUnityNative: purchase not paid: " + productId);
			GenericPopup.HidePopup();

			string msg = MenuBaseScreen.GetTextByTextID("iap_purchase_failed");
			if (string.IsNullOrEmpty(msg))
				msg = "The purchase was not completed.";
			GenericPopup.ShowPopup(MenuBaseScreen.GetTextByTextID("connecting_to_appstore_heading"), msg, string.Empty,
				MenuBaseScreen.GetTextByTextID("ok_text"), GenericPopup.PopupType.Confirm, (status) => { }, false);
		}
	}

	private IEnumerator Restore()
	{
		yield return null;

		// Consumable packs are not granted again on a restore; the robot packs, which are kept, are.
		List<string> restored = Billing.Store.Restore();
		Debug.Log("InAppPurchaseUnityNative: restore found " + restored.Count + " purchase(s)");
		foreach (string productId in restored)
			RobotPacksManager.Instance.RestoreRobotPack(productId);
		GenericPopup.HidePopup();
		IAPManager.Instance.RestoreSuccessful();
	}
}
