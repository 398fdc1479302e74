/*
 * SocialNetworkUser whose profile data sits in public fields, such as uid, names, status, online
 * state and two picture URLs. The UserId, FirstName and LastName overrides read and write those
 * fields directly. The two avatar getters load textures lazily through AvatarLoader from pic1 and
 * pic2, with RiseChanged as the callback. A getter loads again whenever its URL differs from the
 * one it last loaded.
 */
using UnityEngine;

public class OdnoklassnikiUser : SocialNetworkUser
{
    public string uid;
    public string locale;
    public string firstName;
    public string lastName;
    public int age;
    public string gender;
    public string birthday;
    public string currentStatus;
    public string currentStatusId;
    public string currentStatusDate;
    public bool online;
    public string lastOnline;
    public string pic1;
    public string pic2;
    public string photoId;

    public OdnoklassnikiUser(SocialAPI api, string userId)
        : base(api, userId)
    {
    }

    /// <summary>
    /// Backed by uid, so assigning uid or setting UserId changes the same value; FirstName and
    /// LastName map to their fields the same way.
    /// </summary>
    public override string UserId
    {
        get { return uid; }
        protected set { uid = value; }
    }

    public override string FirstName
    {
        get { return firstName; }
        protected set { firstName = value; }
    }

    public override string LastName
    {
        get { return lastName; }
        protected set { lastName = value; }
    }

    private Texture2D _avatarSmall;
    private string _lastPhoto50;

    public override Texture2D AvatarSmall
    {
        get
        {
            // A load starts when there is no texture yet or pic1 differs from the last loaded URL;
            // if pic1 is set to a new URL, the next read starts a new load.
            if (_avatarSmall == null || pic1 != _lastPhoto50)
            {
                Debug.Log("Load avatar: " + pic1);
                AvatarLoader.LoadAvatar(pic1, ref _avatarSmall, RiseChanged);
                // Stores the URL just requested so later reads compare against it and skip the
                // URL-change reload while pic1 stays the same.
                _lastPhoto50 = pic1;
            }
            return _avatarSmall;
        }
    }

    private Texture2D _avatarBig;
    private string _lastPhoto100;

    public override Texture2D AvatarBig
    {
        get
        {
            // Same rule as the small avatar, tracking pic2 with its own texture and last-URL
            // field.
            if (_avatarBig == null || pic2 != _lastPhoto100)
            {
                AvatarLoader.LoadAvatar(pic2, ref _avatarBig, RiseChanged);
                _lastPhoto100 = pic2;
            }
            return _avatarBig;
        }
    }
}
