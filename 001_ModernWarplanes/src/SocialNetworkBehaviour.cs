using UnityEngine;

/// <summary>
/// Opens the game's pages on the social network: its group, and its store page to rate the game.
/// </summary>
public class SocialNetworkBehaviour : MonoBehaviour
{
    public string _rateUsUrl;

    /// <summary>
    /// Opens the group page of the network the game runs in.
    /// </summary>
    public void OpenSocialNetworkGroup(string social)
    {
        SocialAPI api = SocialNetwork.Instance;
        Application.OpenURL(api.groupUrl);
    }

    public void OpenRateUS()
    {
        Application.OpenURL(_rateUsUrl);
    }
}
