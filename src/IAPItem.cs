/// <summary>
/// Plain record of one store product: its identifier, how many units it grants, and which reward
/// kind those units count.
/// </summary>
public class IAPItem {
    public string identifier;
    public int amount;
    public IAPType itemType;

    public IAPItem(string pIdentifier, int pAmount, IAPType pType)
    {
        this.identifier = pIdentifier;
        this.amount = pAmount;
        this.itemType = pType;
    }
    public enum IAPType
    {
        CREDS,
        SHIP,
        LIFE,
        LEVEL
    }
}
