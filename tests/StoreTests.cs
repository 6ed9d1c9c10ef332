/*
 * Checks GooglePlayStore purchases against the billing plugin. The constructor wires callbacks
 * that record a failure message or a bought transaction and validates every IAP product; each test
 * then buys and reads those fields.
 */
using Hello.Store;
using Xunit;

public class StoreTests : WorldTest
{
	readonly GooglePlayStore _store = new GooglePlayStore();
	string _failed;
	IStoreTransaction _bought;

	public StoreTests()
	{
		_store.OnPurchaseProductFailed = m => _failed = m;
		_store.OnPurchaseProductSuccess = t => _bought = t;
		_store.ValidateProducts(IAP.All());
	}

	[Fact]
	public void UnpaidPurchaseFails()
	{
		Assert.True(_store.CanMakePayments());
		Assert.Equal(IAP.All(), _store.FetchProducts().ConvertAll(p => p.identifier));
		_store.PurchaseProduct(IAP.IAP_1.identifier, 1);
		Assert.NotNull(_failed);
		Assert.Null(_bought);
	}

	[Fact]
	public void PaidPurchaseIsConsumedAndSucceedsOnce()
	{
		// Once marked paid, the product is bought once; the second purchase fails because the
		// first consumed it.
		GoogleIAB.TestMarkPaid(IAP.IAP_5.identifier);
		_store.PurchaseProduct(IAP.IAP_5.identifier, 1);
		Assert.Null(_failed);
		Assert.Equal(IAP.IAP_5.identifier, _bought.productIdentifier);
		Assert.Equal(1, _bought.quantity);
		_bought = null;
		_store.PurchaseProduct(IAP.IAP_5.identifier, 1);
		Assert.NotNull(_failed);
		Assert.Null(_bought);
	}
}
