/// <summary>
/// States of the social API, which SocialNetwork.Status reads from its instance.
/// </summary>
public enum SocialAPIStatus
{
    NotInitialized,
    Initialized,
    Failed
}
