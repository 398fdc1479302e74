/*
 * Maps a wave number to a damage value: 0.8 before _wavesBeforeCurve, otherwise the curve sampled
 * at the wave's clamped position between 1 and _maxWavesInCurve.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/DamageSettings", fileName = "DamageSettings")]
public class SurvDamageSettings : ScriptableObject
{
    [SerializeField]
    AnimationCurve _damageCurve;

    [SerializeField]
    int _maxWavesInCurve = 5;

    [SerializeField]
    int _wavesBeforeCurve = 5;

    public float Evaluate(int waveNum)
    {
        if (waveNum < _wavesBeforeCurve)
            return 0.8f;

        // With the defaults, wave 3 returns 0.8 and wave 5 or later samples the curve at 1.
        var val = Mathf.InverseLerp(1, _maxWavesInCurve, waveNum);
        val = Mathf.Clamp01(val);

        return _damageCurve.Evaluate(val);
    }
}
