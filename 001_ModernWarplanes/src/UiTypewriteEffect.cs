/*
 * Reveals a Text's content over time: StartEffect captures the text and clears it, then Update
 * shows more letters each frame until the whole string is back.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Types its text out a letter at a time.
/// </summary>
public class UiTypewriteEffect : MonoBehaviour
{
    public float _lettersPerSecond = 30f;

    private Text _text;
    private string _fullText;
    private float _shown;

    public void StartEffect()
    {
        _text = gameObject.GetComponentSafe<Text>();
        _fullText = _text.text;
        _shown = 0f;
        _text.text = string.Empty;
    }

    void Update()
    {
        if (_fullText == null || _text.text.Length >= _fullText.Length)
        {
            return;
        }
        // Fractions build up: at 30 letters per second and 60 fps, each frame adds 0.5, so a new
        // letter appears every second frame.
        _shown += _lettersPerSecond * Time.deltaTime;
        _text.text = _fullText.Substring(0, Mathf.Min(_fullText.Length, (int)_shown));
    }
}
