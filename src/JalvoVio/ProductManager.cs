using System.Collections.Generic;
using JalvoVio.Internal.IAP;
using UnityEngine;

namespace JalvoVio
{
	/// <summary>
	/// The shop's products and their observers; restores go through the ProductStoreManager.
	/// </summary>
	public class ProductManager : MonoBehaviour
	{
		public List<ProductInfo> m_consumable;
		public List<ProductInfo> m_nonConsumable;
		public ProductStoreManager m_productStoreManager;

		Dictionary<string, List<IProductEvents>> observers = new Dictionary<string, List<IProductEvents>>();

		public void AddObserver(IProductEvents observer, string productName)
		{
			List<IProductEvents> list;
			// A product's list is created on its first observer; a null name throws from the
			// dictionary.
			if (!observers.TryGetValue(productName, out list))
				observers[productName] = list = new List<IProductEvents>();
			list.Add(observer);
		}

		public void RemoveObserver(IProductEvents observer, string productName)
		{
			List<IProductEvents> list;
			if (observers.TryGetValue(productName, out list))
				list.Remove(observer);
		}

		public void RequestRestore()
		{
			m_productStoreManager.RestorePurchases();
		}
	}
}
