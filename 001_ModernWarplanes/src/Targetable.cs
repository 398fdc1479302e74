using UnityEngine;

/// <summary>
/// Something the game mode counts among its targets while it is enabled, and where it shows on
/// the main camera's screen.
/// </summary>
public class Targetable : MonoBehaviour
{
    /// <summary>How far the target reaches around its centre, in world units.</summary>
    public float _radius = 5f;
    public bool _isAllyForLocalPlayer;
    public HudMark hudMark { get; set; }
    public System.Action<Targetable> onTargetAdd;
    public System.Action<Targetable> onTargetRemove;

    public bool IsFitsInCamera
    {
        get
        {
            Camera camera = Camera.main;
            if (camera == null) return false;
            Vector3 p = camera.WorldToScreenPoint(transform.position);
            return p.z > 0f && p.x >= 0f && p.x <= Screen.width && p.y >= 0f && p.y <= Screen.height;
        }
    }

    /// <summary>The target's extent on the screen, in pixels.</summary>
    public Rect BoundsProjectionToMainScreen
    {
        get
        {
            Camera camera = Camera.main;
            Vector3 centre = camera.WorldToScreenPoint(transform.position);
            Vector3 edge = camera.WorldToScreenPoint(transform.position + camera.transform.right * _radius);
            float half = Mathf.Abs(edge.x - centre.x);
            return new Rect(centre.x - half, centre.y - half, half * 2f, half * 2f);
        }
    }

    public VehShip vehicle
    {
        get { return gameObject.GetComponentSafe<VehShip>(); }
    }

    /// <summary>The target leaves the game mode's targets and its HUD marker hides.</summary>
    public void ForceHideHudInfo()
    {
        OnDisable();
    }

    void OnEnable()
    {
        if (GameMode.instance != null && !GameMode.instance.Targets.Contains(this))
        {
            GameMode.instance.Targets.Add(this);
        }
        if (onTargetAdd != null)
        {
            onTargetAdd(this);
        }
    }

    void OnDisable()
    {
        if (GameMode.instance != null)
        {
            GameMode.instance.Targets.Remove(this);
        }
        if (onTargetRemove != null)
        {
            onTargetRemove(this);
        }
    }
}
