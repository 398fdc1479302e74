/*
 * Serializable holder for a user's id, names, photo link and photo texture.
 */
using UnityEngine;

[System.Serializable]
public class UserSocialProfile
{
    public string uid = "000";
    public string first_name = "$";
    public string last_name = "$";
    public string photo_url;
    public Texture2D photo;
}
