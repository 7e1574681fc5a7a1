// Stand-in for the app store's billing service: answers unpaid; only a test's own call may set a purchase paid.
using System.Collections.Generic;

namespace Billing
{
	public static class Store
	{
		public const string CurrencyCode = "USD";

		private static HashSet<string> m_paid = new HashSet<string>();
		private static List<string> m_bought = new List<string>();

		// A test's own call: the next purchase of this product is paid.
		public static void SetPaid(string productId)
		{
			m_paid.Add(productId);
		}

		// True when the purchase was paid (the paid mark is used up), false when the store refuses it.
		public static bool Purchase(string productId)
		{
			if (!m_paid.Remove(productId))
				return false;
			m_bought.Add(productId);
			return true;
		}

		// Products bought through this store, for a restore.
		public static List<string> Restore()
		{
			return new List<string>(m_bought);
		}

		// The store has no product catalogue here, so no localised price is known.
		public static string GetPrice(string productId)
		{
			return string.Empty;
		}

		public static void Reset()
		{
			m_paid.Clear();
			m_bought.Clear();
		}
	}
}
