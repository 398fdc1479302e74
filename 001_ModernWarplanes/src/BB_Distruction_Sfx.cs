using UnityEngine;


/// <summary>
/// Serializable so each entry is edited inline on the component that holds it.
/// </summary>
[System.Serializable]
public class BB_Distruction_Sfx
{
    /// <summary>
    /// The distruction (alive) sfx.
    /// </summary>
    public GameObject distr_Sfx;
    /// <summary>
    /// The distruction (broke) sfx.
    /// </summary>
    public GameObject distr_SfxBroke;
    /// <summary>
    /// The distruction sfx position.
    /// </summary>
    public Transform distr_Position;
    /// <summary>
    /// The distruction sfx critical state.
    /// </summary>
    public float distr_CriticalState = 0.5f;

    /// <summary>
    /// Should destruction effect continous play.
    /// </summary>
    private bool distr_status;

    /// <summary>
    /// Reference to spawned sfx on start.
    /// </summary>
    private GameObject distr_sfx;


    /// <summary>
    /// Gets the distruction sfx transform.
    /// </summary>
    /// <returns>The distruction sfx transform.</returns>
    public Transform GetDistructionSfxTransform()
    {
        return distr_Position;
    }

    /// <summary>
    /// Gets the broked particle reference.
    /// </summary>
    /// <returns>The distruction sfx broke reference.</returns>
    public GameObject GetDistructionSfxBrokeReference()
    {
        return distr_SfxBroke;
    }

    /// <summary>
    /// Gets the live particle reference.
    /// </summary>
    /// <returns>The distruction sfx reference.</returns>
    public GameObject GetDistructionSfxReference()
    {
        return distr_Sfx;
    }

    /// <summary>
    /// Sets the distruction sfx.
    /// </summary>
    /// <param name="sfx">Sfx.</param>
    public void SetDistructionSfx(GameObject sfx)
    {
        // distr_sfx holds the spawned instance, separate from the distr_Sfx prefab field; the two
        // names differ only in case.
        distr_sfx = sfx;
    }

    /// <summary>
    /// Gets the distruction sfx.
    /// </summary>
    /// <returns>The distruction sfx.</returns>
    public GameObject GetDistructionSfx()
    {
        return distr_sfx;
    }


    /// <summary>
    /// Sets the status.
    /// </summary>
    /// <param name="state">If set to <c>true</c> state.</param>
    public void SetStatus(bool state)
    {
        // The status is only stored; nothing in this class acts on it.
        distr_status = state;
    }


    /// <summary>
    /// Gets the status.
    /// </summary>
    /// <returns><c>true</c>, if status was gotten, <c>false</c> otherwise.</returns>
    public bool GetStatus()
    {
        return distr_status;
    }

    /// <summary>
    /// Returns the critical-state threshold, 0.5 by default. This class only stores it and does not
    /// compare it with anything.
    /// </summary>
    public float GetCritical()
    {
        return distr_CriticalState;
    }
}
