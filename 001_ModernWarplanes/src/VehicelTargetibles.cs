using UnityEngine;

/// <summary>
/// A target as the AI, the weapons and the plane hold it: the plane locks the one it aims at, and
/// a hit lights it up for half a second.
/// </summary>
[System.Serializable]
public class VehicelTargetibles
{
    public Targetable target;
    public bool Locked;

    private float _hitTime = float.NegativeInfinity;

    public void Highlight()
    {
        _hitTime = Time.time;
    }

    /// <summary>1 at the hit, down to 0 half a second later.</summary>
    public float GetTargetHighlight()
    {
        return Mathf.Clamp01(1f - (Time.time - _hitTime) / 0.5f);
    }
}
