/// <summary>
/// A post for the player's wall.
/// </summary>
public class SocialNetworkPost
{
}
