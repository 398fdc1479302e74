/*
 * A kill camera that orbits one ship at a time, chosen from the game's targets and skipping the
 * global player's ship. Update rebuilds _allPlayersList from GameMode.instance.Targets every frame
 * and, while the camera is enabled, picks a ship when it has none; NextPlayerTarget steps through
 * the list. LateUpdate turns touch or mouse input into orbit angles and distance, places the
 * camera behind the target, and pulls it closer when a line from the target hits geometry.
 */
using UnityEngine;

using System.Collections.Generic;



public class ObserverKillCameraBehaviour : ObserverCamera
{
    private int _currentPlayerIndex;
    public Transform target;

    public VehShip _currentPlayerTarger = null;

    public float distance = 10.0f;

    public float xSpeed = 150.0f;
    public float ySpeed = 50.0f;
    public float yMinLimit = -20f;
    public float yMaxLimit = 80f;
    public float xMinLimit = -360f;
    public float xMaxLimit = 360f;
    public float distanceMin = .5f;
    public float distanceMax = 15f;

    public LayerMask IgnoreLayers;

    public Vector3 offset = new Vector3(0f, 1.5f, 0f);

    private Vector3 position;
    private Vector3 targetpos;
    private Quaternion rotation;

    private float x = 0.0f;
    private float y = 0.0f;

    #region Fields

    public List<VehShip> _allPlayersList = new List<VehShip>();
    #endregion

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        // The orbit angles start from the camera's own rotation: yaw goes into x and pitch into y.
        var angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;
    }


    public bool CanEnableKillCamera()
    {
       VehShip p = GetNextObserverPlayer(false);

        if (p == null)
        {
            return false;
        }

        return true;
    }

    public VehShip GetNextObserverPlayer(bool calculateNextCamera)
    {
        List<VehShip> allPlayers = _allPlayersList;

        List<VehShip> r = new List<VehShip>();

        foreach (VehShip Ship in allPlayers)
        {
            if (Ship._isGlobalPlayer)
            {
                continue;
            }

            r.Add(Ship);
        }

        int count = r.Count;

        if (count == 0)
        {
            return null;
        }


        // With calculateNextCamera the index steps forward and wraps: with three ships, index 2
        // becomes 0. Without it the stored index is reused unchanged, which is how
        // CanEnableKillCamera tests for any candidate.
        if (calculateNextCamera)
        {
            _currentPlayerIndex++;

            if (_currentPlayerIndex >= count)
            {
                _currentPlayerIndex = 0;
            }
        }

        // Without advancing, the stored index can exceed a list that has shrunk since the last
        // call; it then wraps round.
        VehShip choosed = r[_currentPlayerIndex % count];

        Debug.Log("Observe kill camera on player: " + choosed.name);

        return choosed;
    }

    public void NextPlayerTarget()
    {
        VehShip newPlayer = GetNextObserverPlayer(true);

        if (newPlayer == null)
        {
            return;
        }

        SetPlayerTarget(newPlayer);
    }

    public void SetPlayerTarget(VehShip player)
    {
        target = player != null ? player.transform : null;
        _currentPlayerTarger = player;
    }

    protected override void Update()
    {
        base.Update();

        // The list is rebuilt every frame, so destroyed ships and ships that leave Targets drop
        // out at once; entries without a vehicle are skipped.
        _allPlayersList.Clear();

        foreach (Targetable target in GameMode.instance.Targets)
        {
            if (target == null)
            {
                continue;
            }

            VehShip ship = target.vehicle;

            if (ship == null)
            {
                continue;
            }

            _allPlayersList.Add(ship);
        }

        if (Enabled == true)
        {
            // A destroyed ship compares equal to null in Unity, so losing the target makes the
            // camera pick the next ship within the same Update.
            if (_currentPlayerTarger == null)
            {
                NextPlayerTarget();
            }
            else
            {
                _currentPlayerTarger._Optimize = false;
            }
        }
    }

    void LateUpdate()
    {
        if (Enabled == false)
        {
            return;
        }

        if (target)
        {

            if (Application.isMobilePlatform)
            {
                if (Input.touchCount > 0)
                {
                    if (Input.touchCount == 2)
                    {
                        var touch1 = Input.GetTouch(0);
                        var touch2 = Input.GetTouch(1);

                        var touch1PrevPos = touch1.position - touch1.deltaPosition;
                        var touch2PrevPos = touch2.position - touch2.deltaPosition;

                        var prevMagnitude = (touch1PrevPos - touch2PrevPos).magnitude;
                        var currentMagnitude = (touch1.position - touch2.position).magnitude;

                        // The difference is how far the fingers closed in, in pixels, scaled by
                        // 0.2: fingers moving from 300 to 250 pixels apart bring the camera 10
                        // units nearer, within distanceMin and distanceMax.
                        var difference = prevMagnitude - currentMagnitude;

                        distance = Mathf.Clamp(distance - difference * 0.2f, distanceMin, distanceMax);
                    }
                    else
                    {
                        // A one-finger drag adds raw pixel deltas, without applying xSpeed or
                        // ySpeed.
                        x += Input.GetTouch(0).deltaPosition.x;
                        y -= Input.GetTouch(0).deltaPosition.y;
                    }
                }
            } else
            {
                // With the default speeds, one unit of mouse axis turns the yaw by 3 degrees and
                // the pitch by 1; one scroll unit changes the distance by 5.
                x += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
                y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
                distance = Mathf.Clamp(distance - Input.GetAxis("Mouse ScrollWheel") * 5, distanceMin, distanceMax);
            } 

            y = ClampAngle(y, yMinLimit, yMaxLimit);
            x = ClampAngle(x, xMinLimit, xMaxLimit);

            var rotation = Quaternion.Euler(y, x, 0);
            // The camera sits distance units behind targetpos along the orbit rotation; targetpos
            // is the target's localPosition plus offset.
            targetpos = target.localPosition + offset;
            var negDistance = new Vector3(0.0f, 0.0f, -distance);
            var position = rotation * negDistance + targetpos;

            transform.rotation = rotation;
            transform.position = position;

            RaycastHit hit;
            // Only layers set in IgnoreLayers are tested, and the line ends 0.9 below the camera;
            // on a hit, the camera moves to the hit distance from targetpos along its view line.
            if (Physics.Linecast(targetpos, transform.position + new Vector3(0f, -0.9f, 0f), out hit, IgnoreLayers.value)) // keep the camera in bounds.
            {
                position = targetpos - rotation * Vector3.forward * hit.distance;
                transform.position = position;
            }
        }
    }

    private float sqr(float n)
    {
        return n * n;
    }

    /// <summary>
    /// Wraps the angle by at most one turn, then clamps it: 400 becomes 40 before the clamp, and
    /// pitch is held between -20 and 80 by default.
    /// </summary>
    private static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
        {
            angle += 360;
        }

        if (angle > 360)
        {
            angle -= 360;
        }

        return Mathf.Clamp ( angle, min, max);
    }
}
