/*
 * Adapts Google Play in-app billing to the store base class. It subscribes to the billing events,
 * starts billing, and then queries inventory once billing reports support. The products and past
 * purchases it receives are cached in fields that FetchProducts and RestoreTransactions read. Most
 * purchases are consumed before success is reported, while two identifiers are reported directly.
 * A failed purchase or a failed consume goes to OnPurchaseProductFailed.
 */
using System.Collections.Generic;
using Hello.Store;


public class GooglePlayStore : AbstractStore
{
    private string[] productList;
    private bool canMakePayments;

    /// <summary>
    /// Filled by the inventory query, so it stays empty until billing reports support and that
    /// query succeeds.
    /// </summary>
    private readonly List<IStoreProduct> products = new List<IStoreProduct>();
    private List<GooglePurchase> pastPurchases = new List<GooglePurchase>();

    /// <summary>
    /// Stores the ids for the later inventory query and subscribes the handlers before init, so the
    /// billing-supported callback can act on both.
    /// </summary>
    public override void ValidateProducts(string[] pProductList)
    {
        productList = pProductList;
        
        GoogleIABManager.billingSupportedEvent += GoogleIABManager_billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += GoogleIABManager_billingNotSupportedEvent;
        GoogleIABManager.purchaseSucceededEvent += GoogleIABManager_purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += GoogleIABManager_purchaseFailedEvent;
        GoogleIABManager.queryInventorySucceededEvent += GoogleIABManager_queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += GoogleIABManager_queryInventoryFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += GoogleIABManager_consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += GoogleIABManager_consumePurchaseFailedEvent;
        
        string publicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
        GoogleIAB.init(publicKey);
        
    }

    private void GoogleIABManager_billingNotSupportedEvent(string obj)
    {
        UnityEngine.Debug.LogError(obj);
        // Payments stay off, so CanMakePayments reports false and RestoreTransactions does
        // nothing.
        canMakePayments = false;
    }

    private void GoogleIABManager_billingSupportedEvent()
    {
        UnityEngine.Debug.Log("GooglePlay: GoogleIABManager_billingSupportedEvent");
        canMakePayments = true;
        // The inventory query runs only from here, so products stay empty when billing is
        // unsupported.
        GoogleIAB.queryInventory(productList);
    }

    public override bool CanMakePayments()
    {
        return canMakePayments;
    }

    public override void PurchaseProduct(string pIdentifier, int pQuantity)
    {
        // Only a quantity of 1 goes through; any other value logs an error and raises no callback.
        if (pQuantity != 1)
        {
            UnityEngine.Debug.LogError("Google play store only supports 1 in quantity, cancelling purchase.");
            return;
        }
        GoogleIAB.purchaseProduct(pIdentifier, pIdentifier == "jalvoria.extraship1" ? "0" : "1");
    }

    public override List<IStoreProduct> FetchProducts()
    {
        return products;
    }

    public override void RestoreTransactions()
    {
        if (canMakePayments)
        {
            if (OnRestoreTransactionsSuccess != null) OnRestoreTransactionsSuccess();
            // Each cached past purchase is replayed through the success path, so subscribers see
            // it as a fresh purchase.
            foreach (GooglePurchase trans in pastPurchases)
            {
                GoogleIABManager_purchaseSuccess(trans);
            }
                
        }
    }

    private void GoogleIABManager_purchaseSucceededEvent(GooglePurchase obj)
    {
        UnityEngine.Debug.Log("GooglePlay: GoogleIABManager_purchaseSucceededEvent");
        // Purchases of any other id are consumed first, and success is reported only when the
        // consume callback arrives.
        if (obj.productId != "jalvoria.extraship1" &&
            obj.productId != "jalvoria.levelx")
        {
            GoogleIAB.consumeProduct(obj.productId);
        }
        else
        {
            GoogleIABManager_purchaseSuccess(obj);
        }
    }
    
    private void GoogleIABManager_purchaseFailedEvent(string obj)
    {
        UnityEngine.Debug.Log(obj);
        if (OnPurchaseProductFailed != null) OnPurchaseProductFailed(obj);
    }

    private void GoogleIABManager_consumePurchaseFailedEvent(string obj)
    {
        UnityEngine.Debug.Log(obj);
        if (OnPurchaseProductFailed != null) OnPurchaseProductFailed(obj);
    }

    private void GoogleIABManager_consumePurchaseSucceededEvent(GooglePurchase obj)
    {
        UnityEngine.Debug.Log("GooglePlay: GoogleIABManager_consumePurchaseSucceededEvent");
        GoogleIABManager_purchaseSuccess(obj);
    }

    private void GoogleIABManager_purchaseSuccess(GooglePurchase obj)
    {
        if (OnPurchaseProductSuccess != null)
        {
            // Quantity is always 1, the purchase token becomes the receipt and the order id
            // becomes the transaction id.
            OnPurchaseProductSuccess(new AbstractStoreTransaction
            {
                productIdentifier = obj.productId,
                quantity = 1,
                receipt = obj.purchaseToken,
                transactionIdentifier = obj.orderId
            });
        }
    }

    private void GoogleIABManager_queryInventorySucceededEvent(List<GooglePurchase> arg1, List<GoogleSkuInfo> arg2)
    {
        UnityEngine.Debug.Log("GooglePlay: GoogleIABManager_queryInventorySucceededEvent");
        // Replaces the cached purchases with the ones from this query.
        pastPurchases = arg1;
        foreach (var pSku in arg2)
        {
            UnityEngine.Debug.Log(pSku.productId);
            // The raw price fills both price and formattedPrice, and the currency code fills both
            // currency fields.
            products.Add(new AbstractStoreProduct
            {
                title = pSku.title,
                price = pSku.price,
                identifier = pSku.productId,
                formattedPrice = pSku.price,
                description = pSku.description,
                currencySymbol = pSku.priceCurrencyCode,
                currencyCode = pSku.priceCurrencyCode
            });
        }
    }

    private void GoogleIABManager_queryInventoryFailedEvent(string obj)
    {
        UnityEngine.Debug.LogError(obj);
        if (OnValidateProductsFailed != null) OnValidateProductsFailed();
    }
}
