/// <summary>
/// What an event offer gives: a pack of gold or of game currency, a plane, or premium time.
/// </summary>
public enum PremiumRewardCategory
{
    GCPack,
    CCPack,
    Ships,
    PremiumSubscription
}
