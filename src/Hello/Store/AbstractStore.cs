/*
 * Declares the shared parts of the store contract for platform subclasses. Every callback and the
 * isLocked flag are plain settable properties, while validation, payment checks, purchase, product
 * listing and restore are left abstract. Nothing here invokes the callbacks or reads isLocked, so
 * a subclass has to fire them itself. The product and transaction classes are concrete data
 * holders with settable fields.
 */
using System;
using System.Collections.Generic;

namespace Hello.Store
{
	public abstract class AbstractStore : IStore
	{
		#region IStore implementation
		public System.Action OnRestoreTransactionsSuccess { get; set; }
		public System.Action<string> OnRestoreTransactionsFailed { get; set; }
		public System.Action OnValidateProductsSuccess { get; set; }
		public System.Action OnValidateProductsFailed { get; set; }
		public System.Action<IStoreTransaction> OnPurchaseProductSuccess { get; set; }
		public System.Action<string> OnPurchaseProductFailed { get; set; }
		public System.Action<string> OnPurchaseProductCancel { get; set; }
		public bool isLocked { get; set; }
		
		public abstract void ValidateProducts (string[] pProductList);
		public abstract bool CanMakePayments ();
		public abstract void PurchaseProduct (string pIdentifier, int pQuantity);
		public abstract System.Collections.Generic.List<IStoreProduct> FetchProducts ();
		public abstract void RestoreTransactions ();
		#endregion
	}

	public class AbstractStoreProduct : IStoreProduct
	{
		#region IStoreProduct implementation
		public string identifier { get; set; }
		public string title { get; set; }
		public string description { get; set; }
		/// <summary>
		/// Price is kept as a string, next to a separate formatted form and currency fields.
		/// </summary>
		public string price { get; set; }
		public string currencySymbol { get; set; }
		public string currencyCode { get; set; }
		public string formattedPrice { get; set; }

		#endregion
	}

	public class AbstractStoreTransaction : IStoreTransaction
	{
		#region IStoreTransaction implementation

		public string productIdentifier { get; set; }
		public string transactionIdentifier { get; set; }
		public string receipt { get; set; }
		/// <summary>
		/// Quantity is the only non-string field of a transaction.
		/// </summary>
		public int quantity { get; set; }

		#endregion
	}
}
