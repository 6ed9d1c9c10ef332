namespace Hello.Store {
/// <summary>
/// Store interface for receipts.
/// </summary>
public interface IStoreTransaction {
    /// <summary>
    /// Gets the product identifier.
    /// </summary>
    /// <value>The product identifier.</value>
    string productIdentifier { get; set; }

    /// <summary>
    /// Gets the transaction identifier.
    /// </summary>
    /// <value>The transaction identifier.</value>
    string transactionIdentifier { get; set; }

    /// <summary>
    /// The receipt.
    /// </summary>
    string receipt { get; set; }

    /// <summary>
    /// Gets the quantity.
    /// </summary>
    /// <value>The quantity of the purchase.</value>
    int quantity { get; set; }
}
}
