/*
 * Switches between spectator cameras found in the scene, one at a time. Awake sorts every
 * ObserverCamera into standard, animation and kill-camera lists and turns them all off. The public
 * entry points then choose a list and an index and pass them to SetObserverCamera. That method
 * disables every camera, enables the chosen one, moves a kill camera on to its next ship, fires
 * the camera's animation trigger and can play a switch sound. NextObserve and PrevObserve share
 * CurrentObserveIndex to step through the standard list.
 */
using System.Linq;
using UnityEngine;


using System.Collections.Generic;



public class ObserverBehaviour : MonoBehaviour {

	public enum StartObserverModeEnum : int
	{
		Random,
		ByIndex,
	}

	public StartObserverModeEnum StartObserverMode;
	public int StartObserverIndex;


	public List<ObserverCamera> ObserverCams;
	public List<ObserverCamera> ObserverAnimationCameraList;
	public List<ObserverCamera> ObserverKillCamList;
	private ObserverCamera _currentCamera;

	private int CurrentObserveIndex;

	private bool _isObserved = false;
	private bool _firstInitialized = false;

	public AudioClip SwitchSound;

	private BB_AudioSys _audioSystem;

	// Use this for initialization
	void Awake () {
		LoadSceneObjects ();
	}

	void Start () 
	{
		_audioSystem = FindObjectOfType<BB_AudioSys> ();
		// This is set only here and cleared by the first StartObserver, so only that first call
		// honours StartObserverMode; a call made before Start runs falls back to a random camera.
		_firstInitialized = true;
	}

	void LoadSceneObjects()
	{
		// Only the standard list is emptied before the scan; the animation and kill-camera lists
		// keep any entries they already held.
		ObserverCams.Clear ();
		List<ObserverCamera> loadedCams = FindObjectsOfType<ObserverCamera> ().ToList();

		foreach (ObserverCamera Cam in loadedCams)
		{
			switch (Cam.ObserverType) {
				case ObserverCameraType.STANDART:
					ObserverCams.Add (Cam);
					break;
				case ObserverCameraType.ANIMATION:
					ObserverAnimationCameraList.Add (Cam);
					break;
				case ObserverCameraType.KILLCAMERA:
					ObserverKillCamList.Add (Cam);
					break;
			}
		}

		StopObserve ();
	}

	public void StartObserver()
	{
		if (_firstInitialized == true)
		{
			switch (StartObserverMode) {
			case StartObserverModeEnum.Random:
				StartRandomObserve ();
				break;
			case StartObserverModeEnum.ByIndex:
				SetObserverByIndex (StartObserverIndex);
				break;
			}

            _firstInitialized = false;
		}
		else
		{
			StartRandomObserve ();
		}
	}

	public void StartRandomObserve()
	{
		// The int overload excludes its upper bound, so the index always lies inside the list; an
		// empty list yields 0, and SetObserverCamera then logs an error.
		int index = Random.Range (0, ObserverCams.Count);

		SetObserverCamera (index, false, ObserverCameraType.STANDART);
	}

	public void SetObserverByIndex(int index)
	{
		CurrentObserveIndex = index;

		SetObserverCamera (CurrentObserveIndex, true, ObserverCameraType.STANDART);
	}

	public void StartAnimObserve()
	{
		SetObserverCamera (0, true, ObserverCameraType.ANIMATION);
	}

	public bool CanStartKillCam()
	{
		// First throws on an empty list, so at least one kill camera must exist;
		// NextPlayerObserver checks the count before calling. Only the first kill camera is
		// consulted.
		ObserverCamera killCam = ObserverKillCamList.First ();

		if (killCam == null)
		{
			throw new System.NullReferenceException ("No kill cam");
		}

		bool r = SafeGetComponent.GetComponentSafe<ObserverKillCameraBehaviour>(killCam).CanEnableKillCamera ();



		return r;
	}

	public void NextPlayerObserver()
	{
		Debug.Log ("Next observe player : " + ObserverKillCamList.Count);

		if (ObserverKillCamList == null || ObserverKillCamList.Count == 0)
		{
			return;
		}

		bool r = CanStartKillCam ();

		if (r == false)
		{
			Debug.Log ("Cant enable kill camera");
			return;
		}

		SetObserverCamera (0, true, ObserverCameraType.KILLCAMERA);
	}

	public void NextObserve()
	{
		// With three cameras, NextObserve steps index 2 to 0, and PrevObserve steps 0 to 2.
		CurrentObserveIndex++;
		if (CurrentObserveIndex > ObserverCams.Count - 1) 
		{
			CurrentObserveIndex = 0;
		}

		SetObserverCamera (CurrentObserveIndex, true, ObserverCameraType.STANDART);
	}

	public void PrevObserve()
	{
		CurrentObserveIndex--;
		if (CurrentObserveIndex < 0) 
		{
			CurrentObserveIndex = ObserverCams.Count - 1;
		}

		SetObserverCamera (CurrentObserveIndex, true, ObserverCameraType.STANDART);
	}

	public void StopObserve()
	{
		DisableAllCameras ();

		_currentCamera = null;
		_isObserved = false;
	}

	void DisableAllCameras()
	{
		foreach (ObserverCamera Cam in ObserverCams)
		{
			Cam.StopObserve ();
		}

		foreach (ObserverCamera Cam in ObserverAnimationCameraList)
		{
			Cam.StopObserve ();
		}

		foreach (ObserverCamera Cam in ObserverKillCamList)
		{
			Cam.StopObserve ();
		}
	}

	/// <summary>
	/// index must lie within the chosen list; it is not checked, and an out-of-range value throws.
	/// </summary>
	void SetObserverCamera(int index, bool usesound = false, ObserverCameraType type = ObserverCameraType.STANDART)
	{
		List<ObserverCamera> cams = null;

		switch (type) {
		case ObserverCameraType.STANDART:
			cams = ObserverCams;
			break;
		case ObserverCameraType.ANIMATION:
			cams = ObserverAnimationCameraList;
			break;
		case ObserverCameraType.KILLCAMERA:
			cams = ObserverKillCamList;
			break;
		default:
			break;
		}

		if (cams == null || cams.Count == 0)
		{
			Debug.LogError ("No observer cameras!");
			return;
		}

		ObserverCamera cam = cams[index];

		if (cam == null) {
			Debug.Log ("No observer Camera");
			return;
		}

		// Every camera is switched off first, so only the new camera and its AudioListener stay
		// enabled.
		DisableAllCameras ();

		cam.StartObserve ();


		if (type == ObserverCameraType.KILLCAMERA)
		{
			ObserverKillCameraBehaviour killCam = SafeGetComponent.GetComponentSafe<ObserverKillCameraBehaviour> (cam);
			if (killCam != null)
			{
				// Each switch to the kill camera moves it on to the next ship rather than keeping
				// the previous one.
				killCam.NextPlayerTarget ();
			}
		}

		_currentCamera = cam;

		Animator anim = SafeGetComponent.GetComponentSafe <Animator> (cam);

		if (anim != null) 
		{
			anim.SetTrigger (cam.GetAnimationTriggerName ());
		}

		if (SafeGetComponent.GetComponentSafe<Camera> (cam) != null && usesound == true) 
		{
			BB_AudioSys.instance.Play (SwitchSound, SafeGetComponent.GetComponentSafe<Camera> (cam).transform, 1, 1, false);
		}

		// The index is stored for animation and kill cameras too, so a later NextObserve continues
		// from that number in the standard list.
		CurrentObserveIndex = index;
		_isObserved = true;
	}

	void Update () 
	{
		if (_isObserved == false) 
		{
			return;
		}
	}

	public ObserverCamera GetCurrentObserveCamera()
	{
		return _currentCamera;
	}
}
