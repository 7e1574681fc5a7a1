// Stand-in for Unity IAP (UnityEngine.Purchasing): the game imports the namespace but uses none of its types; this marker only makes the namespace exist.
namespace UnityEngine.Purchasing
{
	internal static class PurchasingNamespace
	{
	}
}
