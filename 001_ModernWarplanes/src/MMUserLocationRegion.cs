/*
 * Serializable record holding two strings, an id and a name, for a region.
 */
using UnityEngine;

[System.Serializable]
public class MMUserLocationRegion
{
    public string id;
    public string name;
}
