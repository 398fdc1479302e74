/// <summary>
/// The price the payments dialog asks for an item.
/// </summary>
public class PaymentsItemInfo
{
    public int price;
}
