/*
 * Simulates a store without any real store: connecting only sets a flag, and purchases and
 * restores each wait three seconds in a coroutine before reporting to the ProductStoreManager on
 * the same GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace JalvoVio.Internal.IAP
{
	public class IAPDummyAdapter : MonoBehaviour , IStoresMethod
	{
		/// <summary>
		/// Set only by ConnectToStore; nothing clears it.
		/// </summary>
		bool  connected;
		public bool  p_IsConnected {
			get {
				return connected;		
			}
		}
		public void RestorePurchases()
		{
			StartCoroutine(RestorePurchasedCor());
			Debug.Log("IAPDummyAdapter Dummy Restore purchase");
		}
		IEnumerator RestorePurchasedCor()
		{
			yield return new WaitForSeconds(3);
			// Needs a ProductStoreManager on this GameObject once the delay ends.
			GetComponent<ProductStoreManager>().RestoreTransactionsFinished();
		}
		public void ConnectToStore()
		{
			Debug.Log("IAPDummyAdapter Dummy Connect");
			connected = true;
		}
		public void PurchaseProduct(string storeId)
		{
			StartCoroutine(PurchasedDelay(storeId));
		}
		IEnumerator PurchasedDelay(string storeId)
		{
			yield return new WaitForSeconds(3);
			Debug.Log("asdasdsd"+storeId);
			// The transaction carries only the requested id, so any id is reported as a successful
			// purchase.
			StoreTransactionInfo storeInfo = new StoreTransactionInfo();
			ProductStoreManager storeManager = GetComponent<ProductStoreManager>();
			storeInfo.productIdentifier = storeId;
			storeManager.PurchaseSuccessful(storeInfo);
		
		}
		public void ConsumeProduct(string storeId)
		{
			Debug.Log("consuming product "+ storeId);
		}
	}
}
