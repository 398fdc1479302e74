/*
 * Runs an AI vehicle over Photon. The owning client steers it toward random waypoints near its
 * spawn point, picks a Mothership-tagged target in range once a second and moves it with smoothed
 * pitch, yaw and roll. Other clients ease toward the position and rotation it streams. Every
 * client aims the turrets at the shared Target. Damage, death and respawn each go out as an RPC to
 * all clients: only the owner applies damage and schedules respawn, while every client hides,
 * shows and spawns debris locally.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

	public class VehicleAI : Photon.MonoBehaviour
	{
		public float _forwardSpeed;
		public float _vehicleForwardSpeedSmooth = 15;
		private float _forwardSpeedSmoothRef;

		public float  _orientSpeed = 0.5f;
		public float _vehicleOrientSpeedSmooth = 5;
		public float _orientZAngleMax = 15;
		public float _vehicleOrientZSpeedSmooth = 1;

		/// <summary>
		/// Accumulated Euler angles rebuilt into localRotation every frame; _orient_ref holds the
		/// SmoothDamp velocities, with x driven through slot y and y through slot x.
		/// </summary>
		Vector3 _orient;
		Vector3 _orient_ref;

		[HideInInspector]
		public int _controlMoveForward;
		[HideInInspector]
		public float _controlOrientX;
		[HideInInspector]
		public float _controlOrientY;

		/// <summary>
		/// Distance in world units at which the destination counts as reached and a new one is
		/// drawn.
		/// </summary>
		[Range(1,1000)]
		public int WaypointReached = 300;
		[Range(1,1000)]
		public int AttackDistance = 300;

		private Vector3 destination = Vector3.zero;
		/// <summary>
		/// Set to the spawn position in Start; it is the centre for both waypoints and respawn
		/// points.
		/// </summary>
		public Vector3 destinationStart = Vector3.zero;

		public GameObject Chunks;
		public GameObject Target;

		private float tListDelay;

		public List<MothershipTurret> MothershipWeapons;
		public FireableObjects Fireable;

		/// <summary>
		/// Set on every client by the death and respawn RPCs, and on the owner also in Death before
		/// the RPC goes out.
		/// </summary>
		public bool IsDeadds = false;

	// ***** JUST LERPS *****
	
		private Vector3 correctPlayerPos = Vector3.zero; //We lerp towards this
		private Quaternion correctPlayerRot = Quaternion.identity; //We lerp towards this

    

// ***** METHODS *****

		private void Start ()
		{
			// Captured before AIGenerateDestPoint, which offsets from it; null turret entries are
			// skipped.
			destinationStart = transform.position;
			AIGenerateDestPoint();
			foreach (MothershipTurret w in MothershipWeapons.Where(w => w != null))
			{
				w.SetupWeapon();
			}
			Fireable = gameObject.GetComponentSafe<FireableObjects>();
		}

		private void Update ()
		{
			// Remote copies move a deltaTime share of the remaining gap each frame, about 1.7% at
			// 60 fps, so they ease toward the streamed pose rather than snapping to it.
			if (!photonView.isMine)
			{
				//Update remote player
				transform.position = Vector3.Lerp(transform.position, this.correctPlayerPos, Time.deltaTime);
				transform.rotation = Quaternion.Lerp(transform.rotation, this.correctPlayerRot, Time.deltaTime);
			}
			else
			{
				// A dead owner returns here and skips UpdateTurrets too, while remote copies keep
				// updating their turrets.
				if (ISDead())
				{
					return;
				}
				
				UpdateAI ();
				UpdateMovement ();

				tListDelay += Time.deltaTime;
				if (tListDelay > 1)
				{
					CreateTargetList();
					tListDelay = 0;
				}
			}
			
			UpdateTurrets();
		}
		
		void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
		{
			// Writes and reads must stay in the same order: target view ID, position, rotation. ID
			// 0 means no target, and on receipt a 0 or unknown ID leaves Target unchanged.
			if (stream.isWriting)
			{
				//We own this player: send the others our data
				
				int t = 0;
			
				if (Target != null)	{
				t = Target.GetPhotonView().viewID;	}
				
				stream.SendNext(t);

				stream.SendNext(transform.position);
				stream.SendNext(transform.rotation);
				
			}
			else
			{
				int theTarget = (int)stream.ReceiveNext();
				if (theTarget != 0) {
				PhotonView p = PhotonView.Find (theTarget); 
					if (p != null) {
					Target = p.gameObject;	
					}
				}
				
                    

				//Network player, receive data
				this.correctPlayerPos = (Vector3)stream.ReceiveNext();
				this.correctPlayerRot = (Quaternion)stream.ReceiveNext();
			}
		}
		
	// ***** RETARDED AI *****
		private void AIGenerateDestPoint()
		{
			
			// Integer Random.Range excludes its maximum, so from a start of (0, 0, 0) x and z fall
			// in -50..49 and y in 100..119.
			float x = destinationStart.x + Random.Range(-50, 50);
			float y = destinationStart.y + Random.Range(100, 120);
			float z = destinationStart.z + Random.Range(-50, 50);

			destination = new Vector3 (x, y, z);

		}
		
		
		private void UpdateAI()
		{
			// The direction is taken into local space and turned into Euler angles, which
			// DeltaAngle maps from 0..360 to -180..180, so 350 becomes -10.
			Vector3 dir = (destination - transform.position).normalized;
			dir = transform.InverseTransformDirection(dir);
			
			Quaternion rotation = Quaternion.LookRotation (dir, Vector3.up);
			Vector3 diffRotation = rotation.eulerAngles;
			diffRotation.x = Mathf.DeltaAngle (0,diffRotation.x);
			diffRotation.y = Mathf.DeltaAngle (0,diffRotation.y);
			
			if(Vector3.Distance(transform.position, destination) < WaypointReached)
			{
				AIGenerateDestPoint();
			}
			
			_controlMoveForward = 1;
			// Dividing by 180 gives -1..1. Pitch feeds _controlOrientY and yaw feeds
			// _controlOrientX, so a waypoint 90 degrees to the right gives _controlOrientX 0.5.
			_controlOrientY = Mathf.Clamp (diffRotation.x /180, -1, 1);
			_controlOrientX = Mathf.Clamp (diffRotation.y /180, -1, 1);
		}
		
		
		private void UpdateTurrets()
		{
			foreach(MothershipTurret w in MothershipWeapons.Where(w => w != null))
			{
				w.UpdateTurret(Target);
			}
		}

// *****MAIN***** //

	public void DamageVehicle(float f)
	{
		// Non-positive damage, and hits on a vehicle already dead locally, are dropped before any
		// RPC is sent; the owner applies the rest in DamageVehicle_MP.
		if (f <= 0 || ISDead()) 
		{
			return;
		}

		object[] args = new object[]
		{
			f,
		};
		
		this.photonView.RPC("DamageVehicle_MP", PhotonTargets.All, args, string.Empty);
	}

	[PunRPC]
	public void DamageVehicle_MP(object[] args, string s, PhotonMessageInfo info)
	{
		float Damage = (float)args[0];

		if (!this.photonView.isMine) {

			return;
		}

		if (Fireable != null) {

			FireableObjects.DamageOptions d = new FireableObjects.DamageOptions () {
				dmg = Damage,
				weaponName = s
			};

			Fireable.AddDamage(gameObject, d);
		}
	}

	public void Death ()
	{
		if (!this.photonView.isMine) {
			return;
		}

		Debug.Log("Death Global");

		// Setting IsDeadds first makes repeated Death calls no-ops until respawn; Respawn runs 5
		// seconds later.
		if (!IsDeadds) {

			Invoke("Respawn", 5.0f);
			IsDeadds = true;
			DeathVehicle (IsDeadds);
		}

	}

	public void DeathVehicle (bool status)
	{
		object[] args = new object[]
		{
			status,
		};
		
		this.photonView.RPC("DeathVehicle_MP", PhotonTargets.All, args, string.Empty);
	}
	
	[PunRPC]
	public void DeathVehicle_MP(object[] args, string s, PhotonMessageInfo info)
	{
		bool isDeath = (bool)args [0];
		IsDeadds = isDeath;

		if (IsDeadds)
	    {
			HideVehicle(transform, false);	

			// Every client spawns its own debris. Random.Range(0, 0) returns 0, so the first
			// vector is (0, 0, 10000); the second has x and y in -3..2 and z in -30..29.
			if (Chunks != null) {
			
				GameObject go = Instantiate(Chunks, 
				                                        transform.position, 
				                                        transform.rotation);

			if (go != null) {
					Chunk c = go.GetComponentSafe<Chunk>();
					c.Push (new Vector3 (Random.Range (0, 0), Random.Range (0, 0), 10000), 
					        new Vector3 (Random.Range (-3, 3), Random.Range (-3, 3), Random.Range (-30, 30))); 
				}

			}

		}
	}

	public void Respawn ()
	{
		Debug.Log("Respawn " );
		if (!this.photonView.isMine) {
			return;
		}

		RespawnVehicle ();
	}

	public void HideVehicle(Transform t, bool status)
		{
		// Recurses through every descendant but not t itself. With false, renderers and colliders
		// are disabled, and a Rigidbody is made kinematic only on children that also have a
		// collider; true reverses this.
		foreach (Transform child in t) {

				if (child.gameObject.GetComponentSafe<Renderer>() != null)
				{	child.gameObject.GetComponentSafe<Renderer>().enabled = status;	}

				if (child.gameObject.GetComponentSafe<Collider>() != null)
				{	child.gameObject.GetComponentSafe<Collider>().enabled = status;


					if (child.gameObject.GetComponentSafe<Rigidbody>() != null)
					{	child.gameObject.GetComponentSafe<Rigidbody>().isKinematic = !status;	}	}


			HideVehicle(child, status);	}
}

	public void RespawnVehicle ()
	{
		object[] args = new object[]
		{
		};
		
		this.photonView.RPC("RespawnVehicle_MP", PhotonTargets.All, args, string.Empty);
	}
	
	[PunRPC]
	public void RespawnVehicle_MP(object[] args, string s, PhotonMessageInfo info)
	{
		Debug.Log ("Respawn!");

		// Only the owner picks the point, using the waypoint ranges; other clients reach it
		// through the stream lerp, so their copies glide there from the death spot.
		if (photonView.isMine) {
			float x = destinationStart.x + Random.Range(-50, 50);
			float y = destinationStart.y + Random.Range(100, 120);
			float z = destinationStart.z + Random.Range(-50, 50);

			transform.position = new Vector3 (x, y, z);
		}

		HideVehicle(transform, true);
		IsDeadds = false;
	}

	public bool ISDead()
	{
		return IsDeadds;
	}


// ***** WORKZ *****

			
			private void CreateTargetList()
			{
				GameObject[] objarr = GameObject.FindGameObjectsWithTag("Mothership");
				// Target is cleared first, so it stays null when nothing is in range. The first
				// object in range in array order wins, not the nearest, and one at exactly
				// AttackDistance is excluded.
				Target = null;
				
				if(!objarr.Any())
				{
				return;
			}
				
				foreach (GameObject obj in objarr)
				{
					if (Vector3.Distance (obj.transform.position, transform.position) >= AttackDistance)
					{
						continue;
					}
				
				Target = obj;
				return;
			}
		}
		
		/// <summary>
		/// Pitch accumulates and is clamped to ±25 degrees, yaw accumulates unclamped, and roll
		/// eases toward -_orientZAngleMax times _controlOrientX; for example, 15 and 0.5 give -7.5
		/// degrees.
		/// </summary>
		private void UpdateMovement(){
		
			//forward smo
			var speed = Mathf.SmoothDamp(_forwardSpeed, 0, ref _forwardSpeedSmoothRef, _vehicleForwardSpeedSmooth, 999, Time.deltaTime);
			
			//orient X-Y smo
			_orient.x += Mathf.SmoothDamp(0, _controlOrientY * _orientSpeed, ref _orient_ref.y, _vehicleOrientSpeedSmooth, 999, Time.deltaTime);
			_orient.x = Mathf.Clamp(_orient.x, -25, 25);

			_orient.y += Mathf.SmoothDamp(0, _controlOrientX * _orientSpeed, ref _orient_ref.x, _vehicleOrientSpeedSmooth, 999, Time.deltaTime);
			
			_orient.z = Mathf.SmoothDamp(_orient.z, -_orientZAngleMax * _controlOrientX, ref _orient_ref.z, _vehicleOrientZSpeedSmooth, 999, Time.deltaTime);

			 
			//apply
			transform.position += transform.forward * speed * Time.deltaTime;
			
			transform.localRotation = Quaternion.Euler (_orient.x, _orient.y, _orient.z);
		}

// ***** TURRETS *****

		[System.Serializable]
		public class MothershipTurret
		{
		/// <summary>
		/// realWeaponName stays null until SetupWeapon has instantiated this prefab, and IsEnabled
		/// depends on that.
		/// </summary>
		public GameObject Weapon;
		private VehWeapon realWeapon;
		private BB_Item realWeaponItem;
		private string realWeaponName;

			public Transform TurretPlace; //this shoud be horizontal to have proper calc
			public Transform TurretGun; //this shoud match firepoint rotation

			public Transform Firepoint;

			/// <summary>
			/// Past 2 seconds a new idle aim point is drawn; while a target exists, UpdateTurret
			/// overwrites it every call.
			/// </summary>
			[HideInInspector]
			public float TimeToIdle;
			
			public float FireAngleMinimum = 5;
			public MothershipTurretClass WeaponClass = MothershipTurretClass.Standart;
			[Range(0,10)]
			public float TurretTranslateSpeed = 1;
			/// <summary>
			/// World point the turret aims at: the target's position, or else the last idle point.
			/// </summary>
			Vector3 targetPoint = Vector3.zero;
		

		public void SetupWeapon()
		{
				if (Weapon == null)
				{
					return;
				}

				// The weapon is placed on and parented to Firepoint when it is set, otherwise
				// TurretGun; its name comes from BB_Item._name if that component exists, else from
				// the prefab's name.
				Transform target = TurretGun;
				if (Firepoint != null) {
						target = Firepoint.transform;
				}

				GameObject wpn = GameObject.Instantiate (Weapon, 
						target.transform.position, target.transform.rotation);
				
				if (wpn == null) {
						return;
				}

				wpn.transform.parent = target.transform;
				realWeapon = wpn.GetComponentSafe<VehWeapon> ();
				realWeaponItem = wpn.GetComponentSafe<BB_Item> ();
			
			if (realWeaponItem != null)
				{
					realWeaponName = realWeaponItem._name;
				}
			else
				{
					realWeaponName = Weapon.name;
				}
		}

		public void UpdateTurret(GameObject theTarget)
		{
			
			//	TARGET AND SHOOTING
			GameObject tTarget = null;
			
			if (theTarget != null)
			{
				tTarget = theTarget;
				targetPoint = theTarget.transform.position;
			}
			

			// Yaw error toward targetPoint in TurretPlace space, mapped to -180..180 and then
			// clamped to ±1 as a turn direction.
			Vector3 direction = TurretPlace.transform.InverseTransformDirection((targetPoint - TurretPlace.position).normalized);
			Quaternion rotation = Quaternion.LookRotation(direction, Vector3.up);
			Vector3 diffRotation = rotation.eulerAngles;
			diffRotation.x = Mathf.DeltaAngle(0, diffRotation.x);
			diffRotation.y = Mathf.DeltaAngle(0, diffRotation.y);
			
			float Orientation_X = Mathf.Clamp(diffRotation.x, -1, 1);
			float Orientation_Y = Mathf.Clamp(diffRotation.y, -1, 1);
			
		

			//yaw
			if (TurretGun != null)
			{
				// Without a target the gun slerps toward Quaternion.identity; at 60 fps and speed
				// 1 the factor is about 0.017 per frame.
				Quaternion _targetRot = tTarget != null ? Quaternion.LookRotation((targetPoint - TurretGun.transform.position), Vector3.up) : Quaternion.identity;
				TurretGun.rotation = Quaternion.Slerp(TurretGun.transform.rotation, _targetRot, Time.deltaTime * TurretTranslateSpeed);
			}
			
			//shooot
			bool fire = false;
			switch(WeaponClass)
			{
			case MothershipTurretClass.Reilgun:
				break;
				
			case MothershipTurretClass.Standart:
				// A Standart base turns TurretTranslateSpeed degrees per frame until the error is
				// within FireAngleMinimum, so 40 degrees at speed 1 takes about 35 frames; Reilgun
				// and Missiles never turn the base.
				if (Mathf.Abs(diffRotation.y) > FireAngleMinimum )
				{
					TurretPlace.transform.Rotate(0, Orientation_Y * TurretTranslateSpeed, 0, Space.Self);
				}
				else
				{
					if (tTarget != null)
					{
						VehShip _missle = tTarget.GetComponentSafe<VehShip>();

						fire = _missle == null || _missle.Vehicle_GetDeathStatus() == false;
					}
				}
				break;
				
			case MothershipTurretClass.Missiles:
				if (Mathf.Abs(diffRotation.y) < 80 && tTarget != null)
				{
					VehShip _missle = tTarget.GetComponentSafe<VehShip>();

					fire = _missle == null || _missle.Vehicle_GetDeathStatus() == false;
				}
				break;
			}

			
			TimeToIdle += Time.deltaTime;
			
			if (TimeToIdle > 2)
			{
				GenerateTargetPoint();
				TimeToIdle = 0;
			}
		}
		
		private void GenerateTargetPoint()
		{
			// x and z fall in -150..149 and y in -90..-1, so idle points always lie below the
			// base.
			int x = Random.Range(-150, 150);
			int y = Random.Range(-90, 0);
			int z = Random.Range(-150, 150);
			targetPoint =  this.TurretPlace.transform.position + new Vector3(x, y, z);
		}

		public string GetWeaponName()
		{
			return realWeaponName;
		}

		/// <summary>A turret whose weapon is set up, on a place still shown.</summary>
		public bool IsEnabled()
		{
			return realWeaponName != null && TurretPlace.gameObject.activeInHierarchy;
		}
	}

		/// <summary>
		/// No member is 0, so default(MothershipTurretClass) would match no case in UpdateTurret;
		/// fields start as Standart.
		/// </summary>
		[System.Serializable]
		public enum MothershipTurretClass
		{
		Standart = 1,
		Reilgun = 2,
		Missiles = 3
		}
}
