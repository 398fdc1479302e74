/*
 * Serializable wrapper around one voice AudioClip, so it can be assigned in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class AircraftVoice 
{
    public AudioClip _voice;
}
