using System;

namespace JalvoVio
{
	/// <summary>
	/// A product of the shop: the name the game knows it by and the id the store sells it under.
	/// </summary>
	[Serializable]
	public class ProductInfo
	{
		public string name;
		public string storeId;
	}
}
