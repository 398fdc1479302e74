/*
 * Holds a PhotonServer object for a MonoBehaviour, pumps its Update each frame only while
 * isConnected is set, and disconnects it on quit. OnGUI draws a Connect button and the server's
 * Status label; the button currently only logs an error.
 */
using UnityEngine;

public class Login : MonoBehaviour
{

    private PhotonServer _photonServer;
    private bool isConnected = false;

    //=======================================================

    // Use this for initialization
    void Start()
    {
        // Keeps the game loop running while the window is unfocused.
        Application.runInBackground = true;
        _photonServer = new PhotonServer();
    }

    //=======================================================

    // Update is called once per frame   
    void Update()
    {

        // Exceptions from the server pump are logged so they don't escape Update.
        try
        {
            if (isConnected)
                _photonServer.Update();
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }

    }

    //=======================================================

    void OnApplicationQuit()
    {
        try
        {
            _photonServer.Desconnect();
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }

    }

    //=======================================================

    void OnGUI()
    {
        if (GUI.Button(new Rect(5, 5, 200, 20), "Connect"))
        {
            Debug.LogError("Commented due to photon migration");
        }
        GUI.Label(new Rect(5, 30, 100, 20), _photonServer.Status);
    }

    //=======================================================
}
