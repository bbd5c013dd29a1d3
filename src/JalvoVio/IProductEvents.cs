namespace JalvoVio
{
	/// <summary>
	/// What an observer of a product must answer (see IAPManager's IProductEvents region).
	/// </summary>
	public interface IProductEvents
	{
		void OnLeveledMaxLevelAchieved();
		void OnPurchaseFailed(ProductInfo prodInfo, E_FailReason reason);
		void OnProductUpdated(ProductInfo prodInfo, E_UpdateReason reason);
	}

	public enum E_FailReason
	{
	}

	public enum E_UpdateReason
	{
	}
}
