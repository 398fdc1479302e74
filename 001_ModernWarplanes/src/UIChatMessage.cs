/*
 * Names each chat message object with a shared static counter, in the order in which Start runs.
 */
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;

public class UIChatMessage : MonoBehaviour {
    public Text ChatMessage;
    public static int cnt = 0;

    void Start() {
        gameObject.name = cnt.ToString();
        cnt ++;
    }
}
