// Stand-in for the store billing service: keeps the purchase prefix of the store's packages; no
// purchase is ever made.
public class BillingManager
{
    public static BillingManager instance { get; } = new BillingManager();

    public string userPurchasePrefix { get; set; } = "";
}
