namespace JalvoVio.Internal.IAP
{
	/// <summary>
	/// A store the ProductStoreManager on the same GameObject talks to.
	/// </summary>
	public interface IStoresMethod
	{
		bool p_IsConnected { get; }
		void ConnectToStore();
		void RestorePurchases();
	}
}
