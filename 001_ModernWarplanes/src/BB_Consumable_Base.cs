/*
 * Base for timed consumables spawned as their own GameObject. Unity's lifecycle calls the subclass
 * hooks in order: AbilitySetProp in Awake, AbilityStart at the end of Start, AbilityUpdate each
 * FixedUpdate and AbilityStop on destroy. Start first spawns the optional effect under this
 * object, plays the sound only for the global player, and spawns a weapon bound to the vehicle
 * with _abTimer as its reload time. _abVehicle is read in Start, so it has to be set before then.
 */
using UnityEngine;

public abstract class BB_Consumable_Base : MonoBehaviour
{
	public VehShip _abVehicle;
	public GameObject _abWeapon;
	public string _abName;
	public float _abTimer;
	public GameObject _abSfx;
	public AudioClip _abSound;

	public const int AB_ANTIMISSILE = 0;
	public const int AB_ATTACK = 0;

	public int _abType;
	public VehWeapon _abWpn;
	public int _abUseMaxCount = 10;

	public virtual void AbilitySetProp ()
	{
	}
	public virtual void AbilityStart ()
	{
	}
	public virtual void AbilityUpdate ()
	{
	}
	public virtual void AbilityStop ()
	{
	}
	public virtual bool ConsumablePreUseCheck(VehShip vehicle)
	{
		return true;
	}

	void Awake ()
	{
		AbilitySetProp ();
	}

	void Start ()
	{
		if (_abSfx != null)
		{
			_abSfx = Instantiate (_abSfx, transform.position, transform.rotation);
			_abSfx.transform.parent = transform;
		}

		if (_abSound != null && _abVehicle._isGlobalPlayer)
		{
			BB_AudioSys.instance.Play (_abSound, Camera.main.transform, 0.3f, 1f, true, false);
		}

		if (_abWeapon != null)
		{
			GameObject wpn = Instantiate (_abWeapon, transform.position, transform.rotation);
			_abWpn = wpn.GetComponentSafe<VehWeapon> ();
			_abWpn.Vehicle = _abVehicle;
			_abWpn._reloadTimeMax = _abTimer;
			if (_abVehicle.Aero.transform != null)
				_abWpn.transform.parent = _abVehicle.Aero.transform;
			else
				_abWpn.transform.parent = transform;
		}

		AbilityStart ();

		// A nonzero _abTimer also ends the consumable after that many seconds, which runs
		// AbilityStop; with 0 it lives until destroyed elsewhere.
		if (_abTimer != 0f)
			Destroy (gameObject, _abTimer);
	}

	public int GetAbilityType ()
	{
		return _abType;
	}

	public int GetAbilityUseMax ()
	{
		return _abUseMaxCount;
	}

	void FixedUpdate ()
	{
		AbilityUpdate ();
	}

	void OnDestroy ()
	{
		AbilityStop ();
	}

	void Free ()
	{
		Destroy (this);
	}
}
