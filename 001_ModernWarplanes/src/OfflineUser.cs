/*
 * SocialNetworkUser whose first and last names are fixed by the constructor as "Offline" and
 * "User", with plain auto-properties for id and names. Both avatar getters load the same fixed
 * default image URL on a read while their texture field is null.
 */
using UnityEngine;

public class OfflineUser : SocialNetworkUser
{
    public OfflineUser(SocialAPI api, string userId)
        : base(api, userId)
    {
        FirstName = "Offline";
        LastName = "User";
    }

    public override string UserId { get; protected set; }

    public override string FirstName { get; protected set; }

    public override string LastName { get; protected set; }

    private Texture2D _avatarSmall;

    public override Texture2D AvatarSmall
    {
        get
        {
            // Only a null texture triggers a load; there is no URL to track, because the source is
            // fixed.
            if (_avatarSmall == null)
                AvatarLoader.LoadAvatar("http://avatars.example/offline/default_avatar.jpg", ref _avatarSmall, RiseChanged);

            return _avatarSmall;
        }
    }

    private Texture2D _avatarBig;

    public override Texture2D AvatarBig
    {
        get
        {
            // Loads into its own field, separate from the small avatar, even though the URL is the
            // same.
            if (_avatarBig == null)
                AvatarLoader.LoadAvatar("http://avatars.example/offline/default_avatar.jpg", ref _avatarBig, RiseChanged);    

            return _avatarBig;
        }
    }
}
