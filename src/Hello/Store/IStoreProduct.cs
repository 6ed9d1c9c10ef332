namespace Hello.Store
{
	/// <summary>
	/// Stope interface for products.
	/// </summary>
	public interface IStoreProduct
	{
		/// <summary>
		/// Gets the product identifier.
		/// </summary>
		/// <value>The identifier.</value>
		string identifier { get; set; }

		/// <summary>
		/// Gets the product title.
		/// </summary>
		/// <value>The title.</value>
		string title { get; set; }

		/// <summary>
		/// Gets the product description.
		/// </summary>
		/// <value>The description.</value>
		string description { get; set; }

		/// <summary>
		/// Gets the product price.
		/// </summary>
		/// <value>The price.</value>
		string price { get; set; }

		/// <summary>
		/// Gets the product currency symbol.
		/// </summary>
		/// <value>The currency symbol.</value>
		string currencySymbol { get; set; }

		/// <summary>
		/// Gets the product currency code e.g. USD.
		/// </summary>
		/// <value>The currency code.</value>
		string currencyCode { get; set; }

		/// <summary>
		/// Gets the product formatted price including currency symbol.
		/// </summary>
		/// <value>The formatted price e.g. $1.99.</value>
		string formattedPrice { get; set; }
	}
}
