/*
 * Builds a fixed test product from an id, a title and a price. It has an empty description, SEK as
 * its currency, and a formatted price such that a price of "9" gives "9 SEK".
 */
namespace Hello.Store {
public class DummyProduct : AbstractStoreProduct, IStoreProduct {
    public DummyProduct(string pIdentifier, string pTitle, string pPrice) {
        identifier = pIdentifier;
        title = pTitle;
        description = string.Empty;
        price = pPrice;
        currencySymbol = "SEK";
        currencyCode = "SEK";
        formattedPrice = price + " " + currencySymbol;
    }
}
}
