using System;
using UnityEngine;

/// <summary>
/// A route of waypoints, its children in order: once started, each shows in turn until the player
/// flies through it, and the end of the route is told.
/// </summary>
public class NavigationPointWay : MonoBehaviour
{
    public float _reachRadius = 100f;
    public Action OnAllPathReachedEvent;

    private int _current = -1;

    public void HideAllWaypoints()
    {
        foreach (Transform point in transform)
        {
            point.gameObject.SetActive(false);
        }
        _current = -1;
    }

    public void Initialization()
    {
        HideAllWaypoints();
        Show(0);
    }

    private void Show(int index)
    {
        _current = index;
        transform.GetChild(index).gameObject.SetActive(true);
    }

    void Update()
    {
        Player player = GameMode.instance != null ? GameMode.instance.GlobalPlayer : null;
        if (_current < 0 || player == null)
        {
            return;
        }
        Transform point = transform.GetChild(_current);
        if (Vector3.Distance(point.position, player.transform.position) > _reachRadius)
        {
            return;
        }
        point.gameObject.SetActive(false);
        if (_current + 1 < transform.childCount)
        {
            Show(_current + 1);
            return;
        }
        _current = -1;
        if (OnAllPathReachedEvent != null)
        {
            OnAllPathReachedEvent();
        }
    }
}
