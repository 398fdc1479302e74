/*
 * Syncs a player aircraft through a Photon view. The owner writes its target, fire flags, health,
 * pose and weapon state on each serialization, and other clients read them back in the same order.
 * Awake marks the object as local or remote from photonView.isMine and enables camera control only
 * for the local one. Remote copies ease toward the last received pose each frame instead of
 * snapping to it.
 */
using UnityEngine;

public class bBPhotonNetworkPlayer : Photon.MonoBehaviour
{
    private Player PlayerScr;
    private VehShip VehicleScr;
    private FireableObjects FireableScr;

    private Vector3 correctPlayerPos = Vector3.zero; //We lerp towards this
    private Quaternion correctPlayerRot = Quaternion.identity; //We lerp towards this

    /// <summary>
    /// Time since level load of the last send or receive, stamped on both sides.
    /// </summary>
    public float dataUpdatedTime;

    void Awake()
    {
        PlayerScr = SafeGetComponent.GetComponentSafe<Player>(gameObject);
        VehicleScr = SafeGetComponent.GetComponentSafe<VehShip>(gameObject);
        FireableScr = SafeGetComponent.GetComponentSafe<FireableObjects>(gameObject);

        if (this.photonView.isMine)
        {
            VehicleScr.EnableCameraControl();

            VehicleScr._isGlobalPlayer = true;
            PlayerScr.IsGlobalPlayer = true;
            PlayerScr.IsNetPlayer = false;
        }
        else
        {
            VehicleScr._isGlobalPlayer = false;
            PlayerScr.IsGlobalPlayer = false;
            PlayerScr.IsNetPlayer = true;
        }

        // Every instance, remote copies included, is named after the local player.
        gameObject.name = PhotonNetwork.playerName;
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            // View id 0 stands for no target, and the reader maps 0 back to null.
            int vehicleId = 0;
            if (VehicleScr._vehicleTarget != null)
            {
                vehicleId = VehicleScr._vehicleTarget.GetPhotonView().viewID;
            }
            stream.SendNext(vehicleId);

            //We own this player: send the others our data
            stream.SendNext(VehicleScr.IsFiring());
            stream.SendNext(VehicleScr._controlFireSecodary);
            stream.SendNext(FireableScr._health);

            stream.SendNext(this.transform.position);         //send position
            stream.SendNext(this.transform.rotation);         //send rotation
            stream.SendNext(VehicleScr._enableWeapons);
        }
        else
        {
            //Network player, receive data

            GameObject target = null;
            int vehicleId = (int)stream.ReceiveNext();
            if (vehicleId != 0)
            {
                PhotonView view = PhotonView.Find(vehicleId);
                if (view != null)
                {
                    target = view.gameObject;
                }
            }
            // The target is also null when the id matches no view on this client.
            VehicleScr._vehicleTarget = target;

            VehicleScr._controlFirePrimary = (bool)stream.ReceiveNext();
            VehicleScr._controlFireSecodary = (bool)stream.ReceiveNext();
            FireableScr._health = (float)stream.ReceiveNext();

            correctPlayerPos = (Vector3)stream.ReceiveNext();   //Receive Pos
            correctPlayerRot = (Quaternion)stream.ReceiveNext();   //Receive Rot
            VehicleScr._enableWeapons = (bool)stream.ReceiveNext();
        }

        this.dataUpdatedTime = Time.timeSinceLevelLoad;
    }

    void Update()
    {
        if (!photonView.isMine)
        {
            // Lerp by Time.deltaTime closes a fraction of the remaining gap each frame, about 1/60
            // at 60 fps, so the copy approaches the received pose without landing on it exactly.
            transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime);
            transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime);
        }
    }
}
