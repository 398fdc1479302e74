// Stand-in for Photon PUN's PhotonNetwork (classic API): one local player; levels load through
// the engine's scene loading.
using UnityEngine;

public static class PhotonNetwork
{
    public static bool isMessageQueueRunning { get; set; } = true;

    public static bool offlineMode { get; set; }

    public static void LoadLevel(string levelName)
    {
        Application.LoadLevel(levelName);
    }
}
