using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The social network the game runs in. Played outside one, it is the offline network, made on
/// first use.
/// </summary>
public static class SocialNetwork
{
    private static SocialAPI _instance;

    public static readonly Dictionary<string, SocialNetworkUser> Users = new Dictionary<string, SocialNetworkUser>();

    /// <summary>
    /// Whether the page the game runs in was served over https.
    /// </summary>
    public static bool IsHttps
    {
        get { return false; }
    }

    /// <summary>
    /// Whether the network's page handed the game its parameters in the URL.
    /// </summary>
    public static bool IsUrlParamsIsSet
    {
        get { return false; }
    }

    public static SocialAPI Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("SocialNetwork");
                Object.DontDestroyOnLoad(go);
                _instance = go.AddComponent<OfflineAPI>();
            }
            return _instance;
        }
    }

    public static SocialAPIStatus Status
    {
        get { return Instance.Status; }
    }

    public static SocialAPI GetAPI()
    {
        return Instance;
    }

    public static PaymentsItemInfo GetPaymentsItemInfo(string itemId)
    {
        return Instance.GetPaymentsItemInfo(itemId);
    }
}
