// Stand-in for Photon PUN (classic API): one local player who is the master client; rooms are
// local; Instantiate copies a registered prefab and gives it a PhotonView with its instantiation
// data; RPCs run the [PunRPC] methods locally; the callbacks (OnLeftRoom, ...) are sent to the
// behaviours by name. The game server behind it is not rebuilt.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class PhotonNetwork
{
    private static readonly PhotonPlayer _player = new PhotonPlayer(1);

    public static bool isMessageQueueRunning { get; set; } = true;

    public static bool offlineMode { get; set; }

    public static bool connected
    {
        // Always true here; in PUN it is false until a connection to the server is made.
        get { return true; }
    }

    public static double time
    {
        // Game time here, not PUN's synchronized server time.
        get { return Time.time; }
    }

    public static string playerName { get; set; } = "Player";

    public static PhotonPlayer player
    {
        get { return _player; }
    }

    public static PhotonPlayer masterClient
    {
        get { return _player; }
    }

    public static Room room { get; private set; }

    public static void LoadLevel(string levelName)
    {
        Application.LoadLevel(levelName);
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        // The room exists at once and no OnCreatedRoom or OnJoinedRoom is sent, unlike PUN, which
        // creates it on the server and reports it through those callbacks.
        room = new Room { Name = roomName ?? Guid.NewGuid().ToString("N"), Options = roomOptions };
        return true;
    }

    /// <summary>Leaves the room; OnLeftRoom is sent to every behaviour.</summary>
    public static bool LeaveRoom(bool becomeInactive = true)
    {
        room = null;
        EngineHost.SendToAll("OnLeftRoom");
        return true;
    }

    /// <summary>
    /// Copies the prefab registered under the name; its PhotonView is this player's, with the data.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        GameObject prefab = EngineHost.GetPrefab(prefabName);
        // A missing PhotonView is added to the prefab here, where PUN refuses a prefab without
        // one.
        PhotonView prefabView = prefab.GetComponent<PhotonView>() ?? prefab.AddComponent<PhotonView>();
        prefabView.instantiationData = data;
        prefabView.ownerId = _player.ID;
        GameObject copy = UnityEngine.Object.Instantiate(prefab, position, rotation);
        prefabView.instantiationData = null;
        return copy;
    }
}

public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBuffered,
    OthersBuffered
}

public class PhotonPlayer
{
    public PhotonPlayer(int id)
    {
        ID = id;
    }

    public int ID { get; private set; }

    /// <summary>The only player here is the local one, named as the game names it.</summary>
    public string name { get { return PhotonNetwork.playerName; } }

    public ExitGames.Client.Photon.Hashtable CustomProperties { get; } = new ExitGames.Client.Photon.Hashtable();

    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable properties)
    {
        // Null values are stored as entries here; in Photon a null value removes that property.
        foreach (KeyValuePair<object, object> pair in properties) CustomProperties[pair.Key] = pair.Value;
    }

    public static PhotonPlayer Find(int id)
    {
        return id == PhotonNetwork.player.ID ? PhotonNetwork.player : null;
    }

    public override string ToString()
    {
        return "#" + ID + " '" + PhotonNetwork.playerName + "'";
    }
}

public class Room
{
    public string Name { get; set; }
    public RoomOptions Options { get; set; }
}

public class RoomOptions
{
    public bool IsVisible { get; set; } = true;
    public bool IsOpen { get; set; } = true;
    public byte MaxPlayers { get; set; }
    public ExitGames.Client.Photon.Hashtable CustomRoomProperties { get; set; }
    public string[] CustomRoomPropertiesForLobby { get; set; }
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public struct PhotonMessageInfo
{
    public PhotonMessageInfo(PhotonPlayer sender, double timestamp)
    {
        this.sender = sender;
        this.timestamp = timestamp;
    }

    public PhotonPlayer sender;
    public double timestamp;
}

/// <summary>What an owner writes and a copy reads, in order.</summary>
public class PhotonStream
{
    private readonly Queue<object> _values = new Queue<object>();

    public PhotonStream(bool write)
    {
        isWriting = write;
    }

    public bool isWriting { get; set; }

    public bool isReading
    {
        get { return !isWriting; }
    }

    public void SendNext(object value)
    {
        _values.Enqueue(value);
    }

    public object ReceiveNext()
    {
        return _values.Dequeue();
    }
}

public class PhotonView : MonoBehaviour
{
    private static int _nextId = 1001;

    public int viewID { get; set; }

    public int ownerId { get; set; } = 1;

    public object[] instantiationData { get; set; }

    public bool isMine
    {
        get { return ownerId == PhotonNetwork.player.ID; }
    }

    public PhotonPlayer owner
    {
        get { return PhotonPlayer.Find(ownerId); }
    }

    void Awake()
    {
        viewID = _nextId++;
    }

    public static PhotonView Find(int viewID)
    {
        return UnityEngine.Object.FindObjectsOfType<PhotonView>().FirstOrDefault(v => v.viewID == viewID);
    }

    /// <summary>Runs the [PunRPC] method of the behaviours on this object here, for every target, with its message info if it takes one.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        // The target is ignored, so Others also runs here, where PUN would skip the local client.
        RunRpc(methodName, parameters);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        RunRpc(methodName, parameters);
    }

    private void RunRpc(string methodName, object[] parameters)
    {
        foreach (UnityEngine.MonoBehaviour behaviour in GetComponents<UnityEngine.MonoBehaviour>())
        {
            System.Reflection.MethodInfo method = behaviour.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == methodName && m.IsDefined(typeof(PunRPC), true));
            if (method == null) continue;
            System.Reflection.ParameterInfo[] declared = method.GetParameters();
            object[] args = declared.Length == parameters.Length + 1 && declared[declared.Length - 1].ParameterType == typeof(PhotonMessageInfo)
                ? parameters.Concat(new object[] { new PhotonMessageInfo(PhotonNetwork.player, PhotonNetwork.time) }).ToArray()
                : parameters;
            method.Invoke(behaviour, args);
        }
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView
        {
            get { return GetComponent<PhotonView>(); }
        }
    }
}

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
    }

    public static class Extensions
    {
    }
}

public static class Extensions
{
    public static PhotonView GetPhotonView(this GameObject go)
    {
        return go.GetComponent<PhotonView>();
    }
}
