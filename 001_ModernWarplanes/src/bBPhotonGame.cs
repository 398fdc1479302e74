/*
 * Runs the local player's match lifecycle over Photon. On Start it either creates a hidden, closed
 * room for the training scene or goes straight to the joined-room step, which spawns the player
 * once. Spawning reads the loadout singleton, resolves each item's inventory level, packs
 * everything with MessagePack and network-instantiates the player prefab at a respawn point.
 * Kicks, pauses, leaves and disconnects all end in Exit, which records an analytics reason and
 * loads the main menu. _playerWantsToLeave separates a chosen exit from a lost connection; a lost
 * connection also shows a message box.
 */
using ExitGames.Client.Photon;
using I2.Loc;
using DraviBex.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Extensions = ExitGames.Client.Photon.Extensions;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class bBPhotonGame : Photon.MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one referenced.
    /// </summary>
    public static bBPhotonGame instance;

    public UIMatchLeaders LeadPanel;

    public bool OfflineMode = false;

    /// <summary>
    /// Set by EndGame and Kick before leaving; it picks the analytics reason and suppresses the
    /// no-connection message box.
    /// </summary>
    private bool _playerWantsToLeave;
    private LevelLoader _sceneLoader;
    /// <summary>
    /// Makes OnJoinedRoom spawn the player only on its first call.
    /// </summary>
    private bool PlayerWasCreated = false;

    public bool[] LeaderBoardActive = new bool[2];

    /// <summary>
    /// Photon looks the prefab up by this name when instantiating the player.
    /// </summary>
    public static String PlayerPrefabName = "Falcon_plr";

    public String DevelopementVersion = "dev";

    public void Awake()
    {
        // When a LevelLoader exists, spawning waits for a scene load instead of happening
        // immediately.
        this._sceneLoader = FindObjectOfType<LevelLoader>();
        bBPhotonGame.instance = this;
    }

    private void Start()
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Utilities.TrainingLevelName)
        {
            Debug.Log("OnJoinedLobby");

            // These room property keys are the ones listed in the lobby.
            string[] propsToListInLobby = new string[] { "level", "serverIdx", "prop", "diff" };
            string level = Application.loadedLevelName;
            int index = -1;

            Hashtable roomProps = new Hashtable() { { "level", level }, { "serverIdx", 0 }, { "prop", 1 }, { "diff", index } };
            RoomOptions roomOptions = new RoomOptions()
            {
                IsVisible = false,
                IsOpen = false,
                MaxPlayers = 16,
                CustomRoomProperties = roomProps,
                CustomRoomPropertiesForLobby = propsToListInLobby
            };

            // A null name lets the server pick one; the room is neither visible nor open to
            // others.
            PhotonNetwork.CreateRoom(null, roomOptions, TypedLobby.Default);

            
            // Called directly rather than waiting for Photon's callback; if Photon calls
            // OnJoinedRoom again later, PlayerWasCreated prevents a second spawn.
            OnJoinedRoom();
        }
        else
        {
            OnJoinedRoom();
        }

    }


    private void CreatePlayer()
    {
        if (this._sceneLoader != null)
        {
            // InstantiatePlayer then runs on each later scene load until the handler is removed in
            // OnLeftRoom or OnDestroy.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += LoadPlayerOnScene;
        }
        else
        {
            InstantiatePlayer();
        }
    }

    private void OnDestroy()
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= LoadPlayerOnScene;
    }

    private void LoadPlayerOnScene(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        InstantiatePlayer();
    }

    public static void InstantiatePlayer()
    {
        InstantiatePlayerWithParams(BB_LodoutData.instance.ship, BB_LodoutData.instance.primaryWeapon, BB_LodoutData.instance.secondaryWeapon, BB_LodoutData.instance.shipMaterial, BB_LodoutData.instance.ability);
    }


    public static void InstantiatePlayerWithParams(GameObject Ship, GameObject Weapons, GameObject Missiles, GameObject Material, GameObject Ability)
    {
        // Without a ship nothing is spawned; every other slot may be null.
        if (Ship == null)
        {
            return;
        }
        BB_Item shipItem = SafeGetComponent.GetComponentSafe<BB_Item>(Ship);

        // The level defaults to 1 when the object has no BB_Item or the inventory has no entry for
        // its id.
        int PlaneItemLevel = 1;
        if (shipItem != null)
        {
            InventoryItem inventoryItem1 = BB_LodoutData.instance.inventory.GetPlayerItem(shipItem.itemId);
            PlaneItemLevel = inventoryItem1 != null ? (int)inventoryItem1.level : 1;
        }
        // Each ItemInfo carries the object name, the item id (null when there is no BB_Item) and
        // the resolved level.
        VehShip.ItemInfo PlaneItem = new VehShip.ItemInfo(Ship.name, shipItem != null ? shipItem.itemId : null, PlaneItemLevel);

        BB_Item primaryWeaponItem = null;
        // Unity's bool conversion is false for null or destroyed objects.
        if (Weapons)
        {
            primaryWeaponItem = SafeGetComponent.GetComponentSafe<BB_Item>(Weapons);
        }

        int PrimaryWeaponItemLevel = 1;
        if (primaryWeaponItem != null)
        {
            InventoryItem inventoryItem1 = BB_LodoutData.instance.inventory.GetPlayerItem(primaryWeaponItem.itemId);
            PrimaryWeaponItemLevel = inventoryItem1 != null ? (int)inventoryItem1.level : 1;
        }
        VehShip.ItemInfo PrimaryWeaponItem = new VehShip.ItemInfo(Weapons ? Weapons.name : null, primaryWeaponItem != null ? primaryWeaponItem.itemId : null, PrimaryWeaponItemLevel);

        BB_Item secondaryWeaponItem = null;
        if (Missiles)
        {
            secondaryWeaponItem = SafeGetComponent.GetComponentSafe<BB_Item>(Missiles);
        }

        int SecondaryWeaponItemLevel = 1;
        if (secondaryWeaponItem != null)
        {
            InventoryItem inventoryItem1 = BB_LodoutData.instance.inventory.GetPlayerItem(secondaryWeaponItem.itemId);
            SecondaryWeaponItemLevel = inventoryItem1 != null ? (int)inventoryItem1.level : 1;
        }
        VehShip.ItemInfo SecondaryWeaponItem = new VehShip.ItemInfo(Missiles ? Missiles.name : null, secondaryWeaponItem != null ? secondaryWeaponItem.itemId : null, SecondaryWeaponItemLevel);

        BB_Item materialItem = null;
        if (Material)
        {
            materialItem = SafeGetComponent.GetComponentSafe<BB_Item>(Material);
        }

        int MaterialItemLevel = 1;
        if (materialItem != null)
        {
            InventoryItem inventoryItem1 = BB_LodoutData.instance.inventory.GetPlayerItem(materialItem.itemId);
            MaterialItemLevel = inventoryItem1 != null ? (int)inventoryItem1.level : 1;
        }
        VehShip.ItemInfo MaterialItem = new VehShip.ItemInfo(Material ? Material.name : null, materialItem != null ? materialItem.itemId : null, MaterialItemLevel);

        // Ability goes straight to GetComponentSafe, and its id falls back to an empty string
        // rather than null.
        BB_Item abilityItem = SafeGetComponent.GetComponentSafe<BB_Item>(Ability);
        int AbilityItemLevel = 1;
        string AbilityItemId = abilityItem != null ? abilityItem.itemId : string.Empty;
        if (abilityItem != null)
        {
            InventoryItem inventoryItem1 = BB_LodoutData.instance.inventory.GetPlayerItem(abilityItem.itemId);
            AbilityItemLevel = inventoryItem1 != null ? (int)inventoryItem1.level : 1;
        }
        VehShip.ItemInfo AbilityItem = new VehShip.ItemInfo(Ability ? Ability.name : null, AbilityItemId, AbilityItemLevel);

        VehShip.VehShipInstantiationData data = new VehShip.VehShipInstantiationData()
        {
            plane = PlaneItem,
            primary = PrimaryWeaponItem,
            secondary = SecondaryWeaponItem,
            planeMaterial = MaterialItem,
            trap = AbilityItem
        };

        // The whole loadout travels as one byte array inside the instantiation data array.
        byte[] serialized = MessagePack.MessagePackSerializer.Serialize(data);

        Transform p = GameMode.instance.GetRepawnPoint();
        // Spawns at the respawn point with identity rotation, in group 0.
        PhotonNetwork.Instantiate(bBPhotonGame.PlayerPrefabName, p.position, Quaternion.identity, 0, new object[] { serialized });
    }

    private void OnJoinedRoom()
    {
        if (!PlayerWasCreated)
        {
            Debug.Log("OnJoinedRoom");

            // Resumes dispatch of incoming Photon messages before the player is spawned.
            PhotonNetwork.isMessageQueueRunning = true;

            CreatePlayer();
            PlayerWasCreated = true;
        }
    }

    void OnApplicationPause(bool pause)
    {
        // Pauses are ignored in the editor; on a device, going to the background counts as a
        // chosen exit through Kick.
        if (Application.isEditor) return;

        if (pause)
        {
           Kick();
        }
    }

    public void OnJoinRandomRoom()
    {
        Debug.Log("OnJoinRandomRoom");
    }

    /// <summary>
    /// Called when [left room].
    /// </summary>
    public void OnLeftRoom()
    {
        if (this._sceneLoader != null)
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= LoadPlayerOnScene;
        }

        Debug.Log("OnLeftRoom (local)");


        // The coroutine waits until the room is actually gone before calling Exit.
        StartCoroutine(MoveToLobbyScene());

        // Only an unintended leave, such as Ban or a server-side removal, shows the no-connection
        // box.
        if (!_playerWantsToLeave)
        {
            DraviBex.UI.GenericMessageBoxScreen.Show(new GenericMessageBoxDef()
            {
                Caption = ScriptLocalization.Get("no_connection_caption"),
                Description = ScriptLocalization.Get("no_connection_description"),
                ButtonALabel = ScriptLocalization.Get("OK"),
                ButtonAAction = () => { return; },
            });
        }
    }

    IEnumerator MoveToLobbyScene()
    {
        Debug.Log("MoveToLobbyScene");

        // Yielding 0 resumes on the next frame, so this polls once per frame.
        while (PhotonNetwork.room != null)
        {
            yield return 0;
        }

        Exit();
    }

    public void OnMasterClientSwitched(PhotonPlayer player)
    {
        Debug.Log("OnMasterClientSwitched: " + player);

        if (PhotonNetwork.connected)
        {
            // Sends one greeting to the master and announces the switch to all clients, both
            // through this view's SendChatMessage RPC.
            photonView.RPC("SendChatMessage", PhotonNetwork.masterClient, "Hi master! From:" + PhotonNetwork.player);
            photonView.RPC("SendChatMessage", PhotonTargets.All, "WE GOT A NEW MASTER: " + player + "==" + PhotonNetwork.masterClient + " From:" + PhotonNetwork.player);
        }
    }

    public void OnDisconnectedFromPhoton()
    {
        // In offline mode a disconnect doesn't end the match.
        if (PhotonNetwork.offlineMode)
        {
            return;
        }

        Debug.Log("OnDisconnectedFromPhoton");


        // Exit starts loading the main menu before the message box is shown.
        Exit();

        if (!_playerWantsToLeave)
        {
            DraviBex.UI.GenericMessageBoxScreen.Show(new GenericMessageBoxDef()
            {
                Caption = ScriptLocalization.Get("no_connection_caption"),
                Description = ScriptLocalization.Get("no_connection_description"),
                ButtonALabel = ScriptLocalization.Get("OK"),
                ButtonAAction = () => { return; },
            });
        }
    }

    public void EndGame()
    {
        // Inside a room, leaving is asynchronous and Exit follows through OnLeftRoom; outside one,
        // Exit runs at once.
        if (PhotonNetwork.room != null)
        {
            _playerWantsToLeave = true;
            PhotonNetwork.LeaveRoom(true);
        }
        else
        {
            Exit();
        }
    }

    public void Kick()
    {
        _playerWantsToLeave = true;
        PhotonNetwork.LeaveRoom(true);
    }
    /// <summary>
    /// Unlike Kick, it leaves _playerWantsToLeave false, so the quit is tracked as Disconnect and
    /// the no-connection box appears.
    /// </summary>
    public void Ban()
    {
        PhotonNetwork.LeaveRoom(true);
    }
    /// <summary>
    /// Exit this instance.
    /// </summary>
    void Exit()
    {
        if (_playerWantsToLeave)
        {
            TrackQuit("Quit_to_menu");
        }
        else
        {
            TrackQuit("Disconnect");
        }

        if (BB_PlayerInfo.instance != null)
        {
            // Sets the player info singleton's _needToresetProfile flag before the menu loads.
            BB_PlayerInfo.instance._needToresetProfile = true;
        }

        Application.LoadLevel("MainMenu");
    }

    private void TrackQuit(string reason)
    {
        // Tracks the quit only when a match start timestamp has been recorded (non-zero).
        if (AnalyticsHelpers.MatchStartTimeStamp != 0)
        {
            AnalyticsHelpers.TrackQuitFromBattle(reason);
        }
    }
}
