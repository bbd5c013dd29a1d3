using System;
using System.Linq;
using UnityEngine;

namespace JalvoVio.Internal.IAP
{
	/// <summary>
	/// Passes the store on this GameObject (an IStoresMethod) the shop's requests and raises its
	/// answers as events.
	/// </summary>
	public class ProductStoreManager : MonoBehaviour
	{
		public event Action OnConnectedToStoreEvent = delegate { };
		public event Action<string> OnPurchaseCancelledEvent = delegate { };
		public event Action<StoreTransactionInfo> OnPurchaseSuccessfulEvent = delegate { };
		public event Action<string> OnRestoreTransactionsFailedEvent = delegate { };
		public event Action OnRestoreTransactionsFinishedEvent = delegate { };
		public event Action OnRestoreTransactionsStartedEvent = delegate { };

		public void ConnectToStore()
		{
			IStoresMethod store = GetComponent<IStoresMethod>();
			store.ConnectToStore();
			if (store.p_IsConnected)
				OnConnectedToStoreEvent();
		}

		public void RestorePurchases()
		{
			OnRestoreTransactionsStartedEvent();
			GetComponent<IStoresMethod>().RestorePurchases();
		}

		/// <summary>The store names only its own id: the product's name is looked up here.</summary>
		public void PurchaseSuccessful(StoreTransactionInfo info)
		{
			ProductManager products = FindObjectOfType<ProductManager>();
			ProductInfo product = products.m_consumable.Concat(products.m_nonConsumable).FirstOrDefault(x => x.storeId == info.productIdentifier);
			if (product != null)
				info.productName = product.name;
			OnPurchaseSuccessfulEvent(info);
		}

		public void RestoreTransactionsFinished()
		{
			OnRestoreTransactionsFinishedEvent();
		}
	}
}
