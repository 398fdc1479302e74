using UnityEngine;

/// <summary>
/// The battle HUD's effects, such as the win or lose effect at the end.
/// </summary>
public class HudSystemController : MonoBehaviour
{
    public GameObject _winEffect;
    public GameObject _loseEffect;

    public void PlayWinEffect(MissionStatus status)
    {
        _winEffect.SetActive(status == MissionStatus.Win);
        _loseEffect.SetActive(status == MissionStatus.Lose);
    }
}
