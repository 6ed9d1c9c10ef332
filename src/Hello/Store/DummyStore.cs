/*
 * Fakes a store in memory. A product list and three flags set at construction decide whether
 * validation, purchase and restore succeed. Each result is raised directly on the base class
 * callbacks, and no billing service is contacted, so every callback fires before the call returns.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Hello.Store {
public class DummyStore : AbstractStore {

    List<IStoreProduct> _products;
    bool PAYMENTS_ENABLED;
    bool PURCHASES_ENABLED;
    bool RESTORE_TRANSACTIONS_ENABLED;
    
    public DummyStore(List<IStoreProduct> pProducts, bool pPurchasesEnabled = true, bool pPaymentsEnabled = true,
        bool pRestoreTransactionsEnabled = true) {
        this._products = pProducts;
        this.PURCHASES_ENABLED = pPurchasesEnabled;
        this.PAYMENTS_ENABLED = pPaymentsEnabled;
        this.RESTORE_TRANSACTIONS_ENABLED = pRestoreTransactionsEnabled;
    }

    public override void ValidateProducts(string[] pProductList) {
        // Validation ignores the requested ids and succeeds only when the list given to the
        // constructor is not empty.
        if (this._products.Count > 0) {
            if (OnValidateProductsSuccess != null) OnValidateProductsSuccess();
        } else {
            if (OnValidateProductsFailed != null) OnValidateProductsFailed();
        }
    }

    public override bool CanMakePayments() {
        return PAYMENTS_ENABLED;
    }

    public override void PurchaseProduct(string pIdentifier, int pQuantity) {
        if (PURCHASES_ENABLED) {
            // The transaction repeats the requested id and quantity; no receipt or transaction id
            // is set.
            if (OnPurchaseProductSuccess != null) OnPurchaseProductSuccess(new AbstractStoreTransaction {
                    productIdentifier = pIdentifier,
                    quantity = pQuantity
                }
            );
        }
        else {
            if (OnPurchaseProductFailed != null) OnPurchaseProductFailed(string.Empty);
        }
    }

    public override List<IStoreProduct> FetchProducts() {
        return _products;
    }

    public override void RestoreTransactions() {
        if (RESTORE_TRANSACTIONS_ENABLED) {
            if (OnRestoreTransactionsSuccess != null) OnRestoreTransactionsSuccess();

            // Restore reports success first, then replays every stocked product as a purchase of
            // quantity 1, so three products yield three purchase callbacks.
            if (OnPurchaseProductSuccess != null) {
                foreach (var product in _products) {
                    OnPurchaseProductSuccess(new AbstractStoreTransaction {
                        productIdentifier = product.identifier,
                        quantity = 1
                    });
                }
            }
        }
        else if (OnRestoreTransactionsFailed != null) OnRestoreTransactionsFailed(string.Empty);
    }
}
}
