/*
 * Serializable record holding two strings, an id and a name, for a country.
 */
using UnityEngine;

[System.Serializable]
public class MMUserLocationCountry
{
    public string id;
    public string name;
}
