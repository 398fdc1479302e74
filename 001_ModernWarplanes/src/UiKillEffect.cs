using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The effect that shows a kill message.
/// </summary>
public class UiKillEffect : MonoBehaviour
{
    public Text _text;

    public void StartEffect(string message)
    {
        _text.text = message;
    }
}
