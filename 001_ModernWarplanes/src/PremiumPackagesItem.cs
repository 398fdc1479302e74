/// <summary>
/// A package of the premium shop, such as a beginner's package.
/// </summary>
[System.Serializable]
public class PremiumPackagesItem
{
    public string Name;
}
