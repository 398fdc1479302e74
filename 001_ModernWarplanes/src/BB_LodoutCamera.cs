/*
 * Drives the main camera in the hangar loadout screen. Each frame, CameraUpdate eases the camera
 * toward the Look and Translate targets, and the current mode then picks the targets for the next
 * frame. Four modes use fixed anchor transforms. LOOK_CUSTOM instead orbits LDCenterTf from mouse,
 * axis and zoom input. Q toggles between the standard and orbit modes, and the field of view is
 * eased separately toward a per-mode target.
 */
using UnityEngine;

public class BB_LodoutCamera : MonoBehaviour {

	public static BB_LodoutCamera instance;

	public Transform LDCenterTf;
	public Transform LDCameraStdTf;
	public Transform LDCameraMssTf;
	public Transform LDCameraMssLook;
	public Transform LDCameraGunsTf;
	public Transform LDCameraGunsLook;
	public Transform LDCameraDecalsTf;
	public Transform LDCameraDecalsLook;

	public AudioClip SwitchSound;

	/// <summary>
	/// Look is the point the camera turns toward and Translate is where it moves. The mode switch
	/// rewrites both every frame through CameraSet.
	/// </summary>
	private Transform Look;
	private Vector3 Translate;
	/// <summary>
	/// SmoothDamp keeps the camera's movement velocity here between frames, so it must persist
	/// across calls.
	/// </summary>
	private Vector3 camSpeed = Vector3.zero;
	private Vector3 camSpeed2 = Vector3.zero;

	public float _translateSmoothness = 10.0f;
	public float _rotateSmoothness = 2.0f;

	/// <summary>
	/// Degrees per frame, not per second, so the standard idle spin of the model speeds up with
	/// frame rate.
	/// </summary>
	public float StdRotateY = 0.01f;

	public float distance = 10.0f;
	public float distanceMin = 5.0f;
	public float distanceMax = 15.0f;
	public float xSpeed = 320.0f;
	public float ySpeed = 100.0f;
	public int yMinLimit = -20;
	public int yMaxLimit = 80;

	int CameraMode = 0;
	
	public const int LOOK_STD				= 0;
	public const int LOOK_MISSILES			= 1;
	public const int LOOK_GUNS				= 2;
	public const int LOOK_DECALS			= 3;
	public const int LOOK_CUSTOM			= 4;
	
	/// <summary>
	/// Holds the main camera's field of view at Awake. The standard, guns and orbit modes ease back
	/// to it.
	/// </summary>
	private float CAMERAFOVDEF	= 0;
	public float _cameraFOVDest = 0;
	public float _cameraFOV		= 0;
	public float _cameraFOV_ref;

	/// <summary>
	/// Orbit yaw (x) and pitch (y) in degrees. Start seeds them from this object's rotation, and
	/// only LOOK_CUSTOM changes them.
	/// </summary>
	private float x = 0.0f;
	private float y = 0.0f;

	private bool rotateMode = false;

	void Awake () {
		instance = this;

		CAMERAFOVDEF = Camera.main.fieldOfView;
		_cameraFOVDest = Camera.main.fieldOfView;
		_cameraFOV = Camera.main.fieldOfView;
	}
	
	void Start () {
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;

		if (GetComponent<Rigidbody> ())
			GetComponent<Rigidbody> ().freezeRotation = true;

		SetCameraLookMode (LOOK_STD);
	}
	
	void Update () {
		CameraUpdate ();

		// The toggle is ignored while BB_RequestOperator reports active or the Hangar is loading.
		if (Input.GetKeyDown (KeyCode.Q) && 
			!BB_RequestOperator.instance.GetActivateStatus() &&
			!Hangar.instance.IsLoading()) {

			SetCustomizeRotateMode( !rotateMode );
		}
	}

	public void SetCustomizeRotateMode(bool IsTrue)
	{
		Debug.Log ("CHANGE MODE: " + IsTrue);
		rotateMode = IsTrue;
		if (rotateMode) {
			SetCameraLookMode (LOOK_CUSTOM);
		} else {
			SetCameraLookMode (LOOK_STD);
		}
		
		BB_AudioSys.instance.Play (SwitchSound, transform, 1.0f,1.0f,true,false);
	}
	
	public void CameraSet(Transform look, Vector3 translate)
	{
		Look = look;
		Translate = translate;
	}
	
	public void SetCameraLookMode(int mode=LOOK_STD)
	{
		CameraMode = mode;

		// Leaving LOOK_CUSTOM by any route clears rotateMode, so the next Q press enters the orbit
		// mode again.
		if (mode != LOOK_CUSTOM)
			rotateMode = false;
	}
	
	void CameraUpdate()
	{
		if (Look != null) {
			// Slerps by deltaTime times _rotateSmoothness of the remaining angle each frame. At
			// the default of 2 and 60 fps, that is about 3% per frame.
			Camera.main.transform.rotation = Quaternion.Slerp (Camera.main.transform.rotation, Quaternion.LookRotation (Look.position - Camera.main.transform.position), Time.deltaTime * _rotateSmoothness);
		}
			// The smooth time is _translateSmoothness times 0.017 seconds, so the default of 10
			// gives about 0.17 s.
			Camera.main.transform.position = Vector3.SmoothDamp (Camera.main.transform.position, Translate, ref camSpeed, (_translateSmoothness * 0.017f));
		
		switch(CameraMode)
		{
		case LOOK_STD:
			CameraSet (LDCenterTf, LDCameraStdTf.position);
			// Spinning the center turns the model the camera looks at. The other anchored modes
			// undo this through ResetCamera.
			if(LDCenterTf != null) LDCenterTf.Rotate(0.0f, StdRotateY, 0.0f);
			FOvSet(GetFOvDef());
			break;

		case LOOK_MISSILES:
			CameraSet (LDCameraMssLook, LDCameraMssTf.position);
			FOvSet(20.0f);
				// Zeroes the center's rotation every frame this mode is active, so the model faces
				// its default direction.
				ResetCamera();
			break;

		case LOOK_GUNS:
			CameraSet (LDCameraGunsLook, LDCameraGunsTf.position);
				FOvSet(GetFOvDef());
				ResetCamera();
			break;

		case LOOK_DECALS:
			CameraSet (LDCameraDecalsLook, LDCameraDecalsTf.position);
			FOvSet(20.0f);
			ResetCamera();
			break;

		case LOOK_CUSTOM:
					float OddX = 0;
					float OddY = 0;
					if (Input.GetMouseButton (0) || Input.GetMouseButton (1)) {
						// Mouse motion counts only while a mouse button is held. It is scaled by
						// 20 times deltaTime and then subtracted from the axis input.
						OddX = Input.GetAxis ("Mouse X") * 20 * Time.deltaTime;
						OddY = Input.GetAxis ("Mouse Y") * 20 * Time.deltaTime;
					}
					x -= (Input.GetAxis ("Horizontal") - OddX) * xSpeed * Time.deltaTime;
					y += (Input.GetAxis ("Vertical") - OddY) * ySpeed * Time.deltaTime;
					// Pitch is limited to yMinLimit..yMaxLimit, which is -20..80 degrees by
					// default.
					y = ClampAngle (y, yMinLimit, yMaxLimit);

					if(Input.GetKey(KeyCode.Q) || Input.GetKey(KeyCode.KeypadPlus) || Input.GetKey(KeyCode.Plus)) {
						// Q or plus zooms in and E or minus zooms out, at 3 units per second. The
						// scroll wheel adds 5 units per notch-axis unit on the next line.
						distance -= 3 * Time.deltaTime;
					}else if(Input.GetKey(KeyCode.E) || Input.GetKey(KeyCode.KeypadMinus) || Input.GetKey(KeyCode.Minus)){
						distance += 3 * Time.deltaTime;
					}

					distance = Mathf.Clamp (distance - Input.GetAxis ("Mouse ScrollWheel") * 5.0f, distanceMin, distanceMax);

					Quaternion rotation = Quaternion.Euler (y, x, 0.0f);
					// Rotates an offset of (standard anchor x, standard anchor y, -distance)
					// around the center. For example, yaw 90 with offset (0,0,-10) puts the camera
					// 10 units along -X from the center.
					Vector3 position = rotation * new Vector3 (LDCameraStdTf.position.x, LDCameraStdTf.position.y, -distance) + LDCenterTf.position;
					CameraSet (LDCenterTf, position);
					FOvSet(GetFOvDef());

			break;
		}

		FOvUpdate ();
	}

		void ResetCamera(){
			LDCenterTf.rotation = Quaternion.Euler (0, 0, 0);
		}

    public void FOvSet(float fov)
    {
        _cameraFOVDest = fov;
    }

    public void FOvAdd(float fov)
    {
        _cameraFOV += fov;
    }
    
    void FOvUpdate()
    {
        // The smooth time is 100 times deltaTime, so it depends on frame rate: about 1.7 s at 60
        // fps.
        _cameraFOV = Mathf.SmoothDamp(_cameraFOV, _cameraFOVDest, ref _cameraFOV_ref, 100.0f * Time.deltaTime);
        Camera.main.fieldOfView = _cameraFOV;
    }

    public float GetFOvDef()
    {
        return CAMERAFOVDEF;
    }

	/// <summary>
	/// Wraps only one 360 step before clamping. For example, -370 becomes -10, which lies within
	/// -20..80 and is returned unchanged.
	/// </summary>
	public static float ClampAngle (float angle, float min, float max) {
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return Mathf.Clamp (angle, min, max);
	}
}
