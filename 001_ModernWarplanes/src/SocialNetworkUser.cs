/*
 * Base class for a social network user: subclasses supply the id, names and avatars, and the
 * constructor registers each new instance in SocialNetwork.Users under the api prefix plus the id.
 */
using System;
using UnityEngine;

public abstract class SocialNetworkUser : Changable<SocialNetworkUser>
{
    public readonly SocialAPI api;

    public string UserIdWidthPrefix { get { return api.UserIdPrefix + UserId; } }

    /// Id доступен в любом случае.
    public abstract string UserId { get; protected set; }

    /// Остальные поля не всегда доступны.
    public abstract string FirstName { get; protected set; }
    public abstract string LastName { get; protected set; }
    /// <summary>
    /// Trim drops the extra space when a name is missing; for example, FirstName "Ann" with
    /// LastName null gives "Ann".
    /// </summary>
    public string FullName { get { return (FirstName + " " + LastName).Trim(); } }

    public abstract Texture2D AvatarSmall { get; }
    public abstract Texture2D AvatarBig { get; }

    public bool IsFriend { get; set; }
    public bool IsAppUser { get; set; }

    protected SocialNetworkUser(SocialAPI api, string userId)
    {
        this.api = api;
        UserId = userId;
        // A later user with the same prefixed id replaces the earlier entry in the shared map.
        SocialNetwork.Users[UserIdWidthPrefix] = this;
    }
}
