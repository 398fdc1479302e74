/*
 * Each LateUpdate, while drawing is enabled and the vehicle is alive, this component turns world
 * positions into screen positions and places HudMark objects there. Each target in
 * GameMode.instance gets its own mark, stored on the Targetable. That mark is shown or hidden
 * every frame depending on whether the target is in front of the camera, counts as an enemy and
 * lies within _maxAimDistance. Mothership tags, weapon boxes and landing marks instead share the
 * pool _motherShipHuds, which DrawUIMark walks with the _usingMarks cursor. After drawing,
 * LateUpdate deactivates any pool entries past the cursor. Awake publishes the component through
 * the static instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AddComponentMenu("Black Bird/GUI/Falcon HUD")]
public class Hud : MonoBehaviour
{
    /// <summary>
    /// Indexed by position: 0 weapon boxes, 1 mothership location, 2 landing waypoints and the idle
    /// last point, 3 the last point during landing, 4 the landing-zone entry; mothership drawing
    /// needs all five entries.
    /// </summary>
    public List<UIMark> UIMarkList;

    public static Hud instance;
    public VehShip Vehicle;
    public Color defColor;

    [SerializeField] private float _maxAimDistance = 1000f;

    [SerializeField] Sprite _curTargetElement; // Target Sprite
    [SerializeField] Sprite _secTargetElement;
    [SerializeField] HudMark _hudMark;
    //End Vars

    private float _hitLightning;

    private Camera _mainCamera;

    /// <summary>
    /// Number of pooled marks handed out this frame, which is also the index of the next one
    /// DrawUIMark will reuse.
    /// </summary>
    private int _usingMarks;
    private readonly List<HudMark> _motherShipHuds = new List<HudMark>();
    private bool _drawHud = true;

    /// <summary>
    /// While true, every SetColor call with red left at true returns the pulsing red instead of the
    /// requested color.
    /// </summary>
    private bool _damagedStatus = true;


    public void SetEnableDraw(bool state)
    {
        _drawHud = state;
    }

    public void HitTarget()
    {
        _hitLightning = 1;
    }

    public Color SetColor(Color color, float a = 1f, bool red = true)
    {
        return SetColor(color.r, color.g, color.b, a, red);
    }

    public Color SetColor(float r, float g, float b, float a = 1f, bool red = true)
    {
        // Checks to see if the player is inflicted
        if (_damagedStatus && red)
        {
            // The sine term swings between -1 and 1 at 20 radians per second, about 3.2 cycles a
            // second, so the alpha passed on ranges from a-1 to a+1.
            return BB_GUI.SetCustomColor(1f, 0f, 0f, a + Mathf.Sin(Time.time * 20f));
        }

        return BB_GUI.SetCustomColor(r, g, b, a);
    }

    /// <summary>
    /// Caches Camera.main on first use and retries on every access while it is still null.
    /// </summary>
    private Camera mainCamera
    {
        get
        {
            if (_mainCamera == null)
            {
                _mainCamera = Camera.main;
            }
            return _mainCamera;
        }
    }

    void Awake()
    {
        instance = this;
    }
    void LateUpdate()
    {
        // Returning early leaves every mark, pooled or per-target, in whatever state the last
        // drawn frame left it.
        if (!_drawHud)
            return;
        _usingMarks = 0;
        if (Vehicle != null && !Vehicle.Vehicle_GetDeathStatus())
        {
            DrawTargets();
            DrawMothershipHuds();
        }

        // Hides pool entries not claimed this frame; when the vehicle is missing or dead the
        // cursor stays 0, so all pooled marks hide, but per-target marks are untouched here.
        if (_usingMarks < _motherShipHuds.Count)
            for (int i = _usingMarks; i < _motherShipHuds.Count; ++i)
            {
                _motherShipHuds[i].gameObject.SetActive(false);
            }
    }

    private void DrawTargets()
    {

        if (GameMode.instance == null || GameMode.instance.Targets == null)
        {
            Debug.LogError($"[Hud] GameMode.instance?.Targets = null");
            return;
        }
        // Check is there validity to aim at using the vehicles targets
        foreach (Targetable Target in GameMode.instance.Targets)
        {
            if (Target == null) continue;
            VehShip _targetVeh = Target.vehicle;
            // The local player's own ship and ships that refuse HUD drawing get their mark hidden.
            if (_targetVeh != null && (_targetVeh._isGlobalPlayer || !_targetVeh.CanDrawHud()))
            {
                DisableTargetableHud(Target);
                continue;
            }

            Vector3 pos = Vector3.zero;
            if (mainCamera != null)
                pos = mainCamera.WorldToScreenPoint(Target.transform.position); //Check the targeteds position for the Gui postioning
            // Vehicle is non-null here because LateUpdate checks it before calling DrawTargets.
            float distance = Vector3.Distance(Target.transform.position, Vehicle.transform.position);
            // z above 0.1 means the target is in front of the camera; with no camera, pos stays
            // zero and the mark is hidden.
            if (pos.z > 0.1f && IsEnemy(Target, _targetVeh) && distance < _maxAimDistance)
            {

                pos.z = 0; // check to see if it is within the range and a hostile target
                HudMark huddy = Target.hudMark;
                // A mark is created only once per target, so the add/remove event handlers are
                // also subscribed only once.
                if (huddy == null)
                {
                    huddy = Instantiate(_hudMark, transform);
                    Target.onTargetAdd += EnableTargetableHud;
                    Target.onTargetRemove += DisableTargetableHud;
                }
                Target.hudMark = huddy;
                bool locked = false;
                float highlight = 0;
                // Targets not tracked by the vehicle stay unlocked with highlight 0.
                foreach (var vehTarget in Vehicle.VehicleTargets)
                {
                    if (vehTarget.target == Target)
                    {
                        locked = vehTarget.Locked;
                        highlight = vehTarget.GetTargetHighlight();
                        break;
                    }
                }
                // Highlight 0 gives pure red and 1 gives white; the sine alpha is negative half
                // the time, so the mark flashes.
                huddy.ChangeColor(new Color(1f, highlight, highlight, Mathf.Sin(Time.time * 20)));
                huddy.Initialize(locked ? _curTargetElement : _secTargetElement);
                huddy.transform.position = pos;
                EnableTargetableHud(Target);

            }
            else
            {
                DisableTargetableHud(Target);
            }
        }
    }

    private bool IsEnemy(Targetable target, VehShip targetVehicle)
    {
        // Objects without a PhotonView are always treated as enemies.
        var targetView = target.gameObject.GetPhotonView();
        if (targetView == null)
            return true;

        if (targetVehicle != null)
        {
            var player = PhotonPlayer.Find(targetView.ownerId);
            if (player != null)
            {
                bool contains = player.CustomProperties != null && player.CustomProperties.ContainsKey("team");
                // The owner's "team" property must hold a boxed int, since the unboxing cast
                // throws otherwise.
                if (Vehicle != null && Vehicle.Pilot != null && contains &&
                    (int)player.CustomProperties["team"] == Vehicle.Pilot.Plyer_GetTeam())
                {
                    return false;
                }
            }
            else
            {
                // Reached when the owner is not in the room, so the team is read from the pilot; a
                // plane without a pilot counts as an enemy.
                if (Vehicle != null && Vehicle.Pilot != null && targetVehicle.Pilot != null &&
                    targetVehicle.Pilot.Plyer_GetTeam() == Vehicle.Pilot.Plyer_GetTeam())
                {
                    return false;
                }
            }
        }
        // Reached when team checks did not find a match; the target's own ally flag can still
        // exclude it.
        if (target._isAllyForLocalPlayer)
        {
            return false;
        }
        return true;
    }

    private void DrawMothershipHuds()
    {
        if (Mothership.motherships == null || Mothership.motherships.Count == 0)
            return;

        // Once landing has completed, no mothership marks are drawn at all.
        if (Vehicle == null || Vehicle.GetLandingComplete())
            return;
        // This part of the script draws the UIMarks for the Mothership such as the name tag for the mothership and the indicator
        foreach (Mothership friendlyMs in Mothership.motherships)
        {
            if (friendlyMs == null)
                continue;
            SetColor(defColor);


            if (!Vehicle.GetLandingProcess())
            {
                // The default GUI element that is used for a motherships location
                string name = friendlyMs == null ? null : friendlyMs.GetMothrshipName();
                DrawUIMark(UIMarkList[1], friendlyMs.transform.position, defColor, (int)Vector3.Distance(friendlyMs.transform.position, Vehicle.transform.position), name);
                DrawMothershipWeaponHud(friendlyMs);
            }
            // Landing GUI elements

            if (friendlyMs.LandingWay.Count <= 0)
                continue;

            // Landing marks appear only when the landing spot is free or already holds this
            // vehicle.
            if (!friendlyMs.EmptyLanding() && friendlyMs.GetParkingShip() != Vehicle)
                continue;
            if (Vehicle.GetLandinBlock())
                continue;


            // For example, with an optimal landing speed of 80 and a speed of 95, the marks turn
            // red; at 80 or below they keep defColor.
            Color color = Vehicle.GetSpeed() <= Vehicle.GetLandingSpeedOptimal() ? defColor : Color.red;
            if (friendlyMs.GetLandingStage())
            {
                DrawMothershipLandingPoints(friendlyMs, color);
            }
            bool isLandingProcess = Vehicle.GetLandingProcess();
            if (!isLandingProcess)
            {
                // First and Last on LandingWay cannot throw here because empty lists were skipped
                // above.
                Transform firstPoint = friendlyMs.LandingWay.First();
                DrawUIMark(UIMarkList[4], firstPoint.position, defColor, (int)Vector3.Distance(firstPoint.position, Vehicle.transform.position), "Landing Zone");
            }

            // The Image thats over near the ground where you land
            DrawLastLandingPosition(friendlyMs, color, isLandingProcess);
        }

    }

    private void DrawMothershipWeaponHud(Mothership ship)
    {
        if (ship == null)
            return;
        foreach (var weapon in ship.GetWeapons())
        {
            if (weapon == null || !weapon.IsEnabled())
                continue;
            // Default box with the name of the weapon and the distance away from the ship
            DrawUIMark(UIMarkList[0], weapon.TurretPlace.transform.position, defColor, (int)Vector3.Distance(weapon.TurretPlace.transform.position, Vehicle.transform.position), weapon.GetWeaponName());
        }
    }

    private void DrawMothershipLandingPoints(Mothership ship, Color wayColor)
    {
        if (ship == null)
            return;
        foreach (var point in ship.GetLandingWaypointList())
        {
            DrawUIMark(UIMarkList[2], point.position, wayColor, (int)Vector3.Distance(point.position, Vehicle.transform.position), "");
        }
    }

    private void DrawLastLandingPosition(Mothership ship, Color wayColor, bool landingProcess)
    {
        if (ship == null)
            return;

        // During landing the last point uses the touchdown sprite in the speed color; otherwise it
        // looks like an ordinary waypoint.
        Transform lastPoint = ship.LandingWay.Last();
        if (landingProcess)
        {
            DrawUIMark(UIMarkList[3], lastPoint.position, wayColor, (int)Vector3.Distance(lastPoint.position, Vehicle.transform.position), "");
        }
        else
        {
            DrawUIMark(UIMarkList[2], lastPoint.position, defColor, (int)Vector3.Distance(lastPoint.position, Vehicle.transform.position), "");
        }
    }

    /// <summary>
    /// Consumes at most one pooled mark per call, and none when the list is empty, the camera is
    /// missing, the point is behind the camera or no LOD range contains the distance.
    /// </summary>
    private void DrawUIMark(UIMark mark, Vector3 worldPosition, Color color, int distance, string name = "")
    {
        // if it is not able to be displayed quit the function
        if (mark == null || mark.MarkList == null || mark.MarkList.Count() == 0)
            return;

        if (mainCamera == null)
            return;

        Vector3 pos = mainCamera.WorldToScreenPoint(worldPosition);
        if (pos.z <= 0f)
        {
            return;
        }
        

        pos.z = 0f;
        // Ranges are inclusive at both ends and the first match wins, so the order of overlapping
        // LODs decides which sprite shows.
        foreach (UIMark.MarkLod lod in mark.MarkList)
        {
            // go through the list and draw the first one that fits the parameters
            if (distance >= lod.DistanceMin &&
                distance <= lod.DistanceMax)
            {
                float alpha = 1f;
                if (lod.AlphaDistance)
                {
                    if (lod.DistanceMax > 0)
                    {
                        // Snaps near the ends. With DistanceMax 1000 and AlphaError 0.1, distance
                        // 50 gives 0.05 and becomes 0, 950 gives 0.95 and becomes 1, and 500 stays
                        // 0.5, so closer marks fade out.
                        float alphaDistance = (float)distance / lod.DistanceMax;
                        if (alphaDistance < lod.AlphaError)
                            alphaDistance = 0;
                        if (alphaDistance > 1 - lod.AlphaError)
                            alphaDistance = 1;
                        alpha = alphaDistance;
                    }
                }

                color.a = alpha;
                HudMark huddy = null;
                // The pool grows to the largest number of marks drawn in one frame and never
                // shrinks; surplus entries are only deactivated.
                if (_usingMarks < _motherShipHuds.Count)
                {
                    huddy = _motherShipHuds[_usingMarks];
                }
                if (huddy == null)
                {
                    huddy = Instantiate(_hudMark, transform);
                    _motherShipHuds.Add(huddy);
                }
                else if (!huddy.gameObject.activeInHierarchy)
                {
                    huddy.gameObject.SetActive(true);
                }
                huddy.Initialize(lod.sprite, null, name);
                huddy.ChangeColor(color);
                huddy.transform.position = pos;
                _usingMarks++;
                break;
            }
        }
    }

    /// <summary>
    /// These two helpers also serve as the target's onTargetAdd and onTargetRemove handlers, so
    /// they tolerate a target without a mark.
    /// </summary>
    private void EnableTargetableHud(Targetable target)
    {
        if (target != null && target.hudMark != null)
            target.hudMark.gameObject.SetActive(true);
    }
    private void DisableTargetableHud(Targetable target)
    {
        if (target != null && target.hudMark != null)
            target.hudMark.gameObject.SetActive(false);
    }
}
