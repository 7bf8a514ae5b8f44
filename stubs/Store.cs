// Stand-in for the in-app purchase service: it holds the items for sale and answers every purchase
// unpaid, through the listener's PurchaseCanceled.
using IGSS;
using UnityEngine;

namespace IGSS {
	public interface IGSSInAppPurchases {
		void PurchaseCanceled (string Id);
		void PurchaseSuccessful (string Id);
	}
}

namespace PELDERIX {
	public class PELDERIXInAppPurchases : MonoBehaviour {
		public Item[] SKUS;

		public static void PurchaseItem (string id, IGSSInAppPurchases listener) {
			listener.PurchaseCanceled (id);
		}

		public class Item {
			public string ID;
		}
	}
}
