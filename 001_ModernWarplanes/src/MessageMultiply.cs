/*
 * On Start, sends _message with _parametr1 to each receiver unless the message is empty. If
 * Activate is not -1, it also sets each receiver's active state.
 */
using System;
using UnityEngine;

public class MessageMultiply : MonoBehaviour {

    public GameObject[] ReciverList;
    public string _message;
    public string _parametr1;

    public int Activate = -1;

	// Use this for initialization
	void Start () {

        foreach(GameObject reciver in ReciverList) { 
            if (_message != string.Empty) {
                reciver.SendMessage(_message,_parametr1);
            }

            if (Activate != -1) {
                // Convert.ToBoolean turns 0 into false and any other value into true.
                reciver.active = Convert.ToBoolean(Activate);
                reciver.SetActiveRecursively(Convert.ToBoolean(Activate));
            }
        }
    }
}
