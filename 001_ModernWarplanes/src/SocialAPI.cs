/*
 * Abstract MonoBehaviour base for social network integrations. Subclasses supply a name, a user id
 * prefix, user lookup, a payment dialog and payment item info. GetUser removes the prefix before
 * handing the id to GetUserById. Status and CurrentUser are public to read but only subclasses set
 * them. By default wall posting reports failure through its callback, and IsSupportWallPost
 * returns false unless overridden.
 */
using System;
using UnityEngine;

public abstract class SocialAPI : MonoBehaviour
{
    private SocialAPIStatus _status;
    
    public string groupUrl;
    public string appUrl;

    public abstract string Name { get; }
    public abstract string UserIdPrefix { get; }

    public SocialAPIStatus Status
    {
        get { return _status; }
        protected set { _status = value; }
    }

    /// <summary>
    /// Returns Name, so the object prints as the network name.
    /// </summary>
    public override string ToString()
    {
        return Name;
    }

    protected abstract SocialNetworkUser GetUserById(string userId);

    public SocialNetworkUser GetUser(string userId)
    {
        // Example: with prefix "p_", "p_42" becomes "42" and "42" passes unchanged; a null or
        // empty prefix skips stripping, and a null userId with a non-empty prefix throws.
        if (!string.IsNullOrEmpty(UserIdPrefix) && userId.StartsWith(UserIdPrefix))
            userId = userId.Substring(UserIdPrefix.Length);

        return GetUserById(userId);
    }

    public SocialNetworkUser CurrentUser { get; protected set; }

    public abstract void ShowPaymentsDialog(GoodsDBItemInfo itemInfo, Action<PaymentsDialogStatus> statusCallback);

    public abstract PaymentsItemInfo GetPaymentsItemInfo(string itemId);

    /// <summary>
    /// Default does no posting: it logs, then calls onEndCallback, if given, with false and a
    /// message.
    /// </summary>
    public virtual void SaveWallPost(byte[] image, string message = null, string url = null,
        Action<bool, string> onEndCallback = null, string imageName = "photo.png", string imageFormat = "image/png")
    {
        Debug.Log(Name + ".SaveWallPost not realised yet");
        if (onEndCallback != null)
            onEndCallback(false, "Not realized yet!");
    }

    /// <summary>
    /// Same default for the post-object overload: it logs, then reports failure to the optional
    /// callback.
    /// </summary>
    public virtual void SaveWallPost(SocialNetworkPost postData, Action<bool, string> onEndCallback = null)
    {
        Debug.Log(Name + ".SaveWallPost not realised yet");
        if (onEndCallback != null)
            onEndCallback(false, "Not realized yet!");
    }

    public virtual bool IsSupportWallPost
    {
        get { return false; }
    }
}
