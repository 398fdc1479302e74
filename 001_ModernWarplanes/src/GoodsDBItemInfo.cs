/// <summary>
/// An entry of the goods database; each social network has its own form.
/// </summary>
public abstract class GoodsDBItemInfo
{
}
