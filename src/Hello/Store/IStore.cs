/*
 * Defines the store contract. Callers assign the callback properties and then call
 * ValidateProducts, PurchaseProduct or RestoreTransactions, and the results of these calls arrive
 * through the callbacks. FetchProducts and CanMakePayments return their results directly.
 */
using System;
using System.Collections.Generic;




namespace Hello.Store {
public interface IStore {

    bool isLocked { get; set; }

    Action OnValidateProductsSuccess { get; set; }

    Action OnValidateProductsFailed { get; set; }

    Action<IStoreTransaction> OnPurchaseProductSuccess { get; set; }

    Action<string> OnPurchaseProductFailed { get; set; }

    Action<string> OnPurchaseProductCancel { get; set; }

    void ValidateProducts(string[] pProductList);

    bool CanMakePayments();

    void PurchaseProduct(string pIdentifier, int pQuantity);

    List<IStoreProduct> FetchProducts();

    void RestoreTransactions();

    Action OnRestoreTransactionsSuccess { get; set; }

    Action<string> OnRestoreTransactionsFailed { get; set; }
}
} //ns
