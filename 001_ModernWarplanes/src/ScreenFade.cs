using UnityEngine;

/// <summary>
/// A full-screen black overlay: FadeOut shows it and clears it over the given seconds.
/// </summary>
public class ScreenFade : MonoBehaviour
{
    private static ScreenFade _instance;

    private float _alpha;
    private float _speed;

    public static float Alpha
    {
        get { return _instance != null ? _instance._alpha : 0f; }
    }

    public static void FadeOut(float seconds)
    {
        if (_instance == null)
        {
            var go = new GameObject("ScreenFade");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<ScreenFade>();
        }
        _instance._alpha = 1f;
        _instance._speed = 1f / Mathf.Max(seconds, 0.0001f);
    }

    void Update()
    {
        _alpha = Mathf.MoveTowards(_alpha, 0f, _speed * Time.deltaTime);
    }
}
