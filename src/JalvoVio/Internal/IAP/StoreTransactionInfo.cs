namespace JalvoVio.Internal.IAP
{
	/// <summary>
	/// Plain data holder: fields left unset stay null.
	/// </summary>
	public class StoreTransactionInfo
	{
		public string productIdentifier;
		public string transactionIdentifier;
		public string productName;
	}
}
