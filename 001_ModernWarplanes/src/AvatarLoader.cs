using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads avatar pictures: the texture is made at once, filled when the picture arrives, and then
/// the callback is called.
/// </summary>
public class AvatarLoader : MonoBehaviour
{
    private static AvatarLoader _instance;

    public static void LoadAvatar(string url, ref Texture2D texture, Action onLoaded)
    {
        if (texture == null)
        {
            texture = new Texture2D(2, 2);
        }
        if (_instance == null)
        {
            var go = new GameObject("AvatarLoader");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<AvatarLoader>();
        }
        _instance.StartCoroutine(Load(new WWW(url), texture, onLoaded));
    }

    private static IEnumerator Load(WWW www, Texture2D texture, Action onLoaded)
    {
        yield return www;
        if (www.error == null)
        {
            www.LoadImageIntoTexture(texture);
            if (onLoaded != null)
            {
                onLoaded();
            }
        }
        www.Dispose();
    }
}
