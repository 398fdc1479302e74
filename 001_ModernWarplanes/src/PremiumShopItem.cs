/// <summary>
/// An item of the premium shop: its name and how much of it a purchase gives (minutes, for a
/// premium subscription).
/// </summary>
[System.Serializable]
public class PremiumShopItem
{
    public string Name;
    public int Count;
}
