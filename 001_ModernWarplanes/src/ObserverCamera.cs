/*
 * A spectator camera that turns its Camera and AudioListener on and off together and, while on,
 * can sway gently around the pose it had at Start. Both components are looked up on first use and
 * then cached; ObserverBehaviour calls StartObserve and StopObserve.
 */
using UnityEngine;

[System.Serializable]
public class ObserverCamera : MonoBehaviour 
{
	public ObserverCameraType ObserverType;

	private Camera _camera;
	private AudioListener _audioListener;

	/// <summary>
	/// _enabled starts true, but the components themselves change only when Enabled is assigned.
	/// </summary>
	private bool _enabled = true;

	protected bool Enabled
	{
		get { return _enabled; }
		set
		{
			_enabled = value;
			Camera.enabled = _enabled;
			AudioListener.enabled = _enabled;
		}
	}

	public string AnimationTriggerName = "FlyAnimation";

	private Camera Camera
	{
		get { return _camera ?? (_camera = SafeGetComponent.GetComponentSafe<Camera>(gameObject)); }
	}

	private AudioListener AudioListener
	{
		get { return _audioListener ?? (_audioListener = SafeGetComponent.GetComponentSafe<AudioListener>(gameObject)); }
	}


	public bool CameraDreif = true;

	private Vector3 DefaultRotation;
	private Vector3 DefaultPosition;

	public void StartObserve()
	{
		Enabled = true;
	}

	public void StopObserve()
	{
		Enabled = false;
	}

	protected virtual void Start()
	{
		// Drift is measured from this pose, so moving the camera after Start does not change the
		// point it sways around.
		DefaultPosition = transform.position;
		DefaultRotation = transform.rotation.eulerAngles;
	}

	protected virtual void Update()
	{
		if (Enabled == false)
		{
			return;
		}

        if (CameraDreif == true)
        {
            // Three slow waves with different periods give offsets of up to 0.5 vertically, 1/3
            // along x and 1 along z; the same values serve as degrees for the rotation, with the
            // vertical one doubled. sin(t/3) repeats about every 19 seconds.
            float Horiz = Mathf.Sin(Time.time / 3f) / 2f;
            float Side = Mathf.Cos(Time.time / 2f) / 3f;
            float Vertic = Mathf.Sin(Time.time / 4f);

            transform.position = new Vector3(DefaultPosition.x + Side, DefaultPosition.y + Horiz, DefaultPosition.z + Vertic);
            transform.rotation = Quaternion.Euler(DefaultRotation.x + Side, DefaultRotation.y + Horiz * 2f, DefaultRotation.z + Vertic);
        }
	}


	public string GetAnimationTriggerName()
	{
		return AnimationTriggerName;
	}

}
