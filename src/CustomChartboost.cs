/*
 * Gives callers static hooks for passing purchase details from Apple store and Google Play
 * transactions. The class derives from TorriMexBehaviour.
 */
using UnityEngine;

public class CustomChartboost : TorriMexBehaviour
{
    public static void trackInAppAppleStorePurchaseEvent(string receipt, string productTitle, string productDescription, string productPrice, string productCurrency, string productIdentifier)
    {
    }

    public static void trackInAppGooglePlayPurchaseEvent(string title, string description, string price, string currency, string productID, string purchaseData, string purchaseSignature)
    {
    }
}
