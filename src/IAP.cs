/// <summary>
/// Holds a fixed catalogue of seven purchasable products, each pairing a store identifier with an
/// amount and a reward type. All returns every identifier in catalogue order, and Get finds the
/// product for one identifier by scanning the catalogue.
/// </summary>
public class IAP
{
    public static readonly IAPItem IAP_1 = new IAPItem("jalvoria.creds7500", 7500, IAPItem.IAPType.CREDS);
    public static readonly IAPItem IAP_2 = new IAPItem("jalvoria.creds45000", 45000, IAPItem.IAPType.CREDS);
    public static readonly IAPItem IAP_3 = new IAPItem("jalvoria.creds180000", 180000, IAPItem.IAPType.CREDS);
    public static readonly IAPItem IAP_4 = new IAPItem("jalvoria.creds500000", 500000, IAPItem.IAPType.CREDS);
    public static readonly IAPItem IAP_5 = new IAPItem("jalvoria.life10", 10, IAPItem.IAPType.LIFE);
    public static readonly IAPItem IAP_6 = new IAPItem("jalvoria.extraship1", 1, IAPItem.IAPType.SHIP);
    public static readonly IAPItem IAP_7 = new IAPItem("jalvoria.levelx", 1, IAPItem.IAPType.LEVEL);

    /// <summary>
    /// Get searches only this array, and All lists the same seven items separately, so a new
    /// product must be added to both.
    /// </summary>
    private static readonly IAPItem[] items = new IAPItem[] { IAP_1, IAP_2, IAP_3, IAP_4, IAP_5, IAP_6, IAP_7 };

	public static string[] All()
	{
        return new string[] { IAP_1.identifier, IAP_2.identifier, IAP_3.identifier, IAP_4.identifier, IAP_5.identifier, IAP_6.identifier, IAP_7.identifier };
	}

    public static IAPItem Get(string pIdentifier)
    {
        foreach (IAPItem item in items)
        {
            if (item.identifier == pIdentifier)
            {
                return item;
            }
        }
        // An unknown identifier, or null, returns null, so callers must check before reading
        // fields.
        return null;
    }
	
}
