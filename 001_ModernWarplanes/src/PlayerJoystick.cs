/*
 * Copies joystick input into the player's VehShip every frame: orientation axes, fire buttons,
 * forward movement and afterburner level. Start destroys this component unless the ship is the
 * global player and a joystick is present.
 */
using UnityEngine;

public class PlayerJoystick : MonoBehaviour {
	private VehShip _player;
	private void Awake () {
		string[] joysticks = Input.GetJoystickNames();
	}

	private void Start () {
		_player = SafeGetComponent.GetComponentSafe<VehShip>(gameObject);

		if (_player == null || !_player._isGlobalPlayer || Input.GetJoystickNames().Length == 0)	
			Destroy(this);
	}
	
	private void Update () {
		float orientY = Input.GetAxis("Vertical");
		float orientX = Input.GetAxis("Horizontal");
		float forceState = Input.GetAxis("Speed");

		_player._controlOrientY = orientY;
		_player._controlOrientX = orientX;
		
		_player._controlFirePrimary = Input.GetAxis("Fire1") >= 1f;
		_player._controlFireSecodary = Input.GetAxis("Fire2") >= 1f;
		// The int cast truncates, so only a full axis counts: -1 gives 2, 0.5 gives 1, 1 gives 0.
		_player._controlMoveForward = 1 - (int)forceState;
		_player.Vehicle_Control_Forsage((int)Mathf.Clamp(forceState < 0f ? 0f : forceState, 0f, 1f));
		
		// Flips the special state once a press, however long the button is held.
		if (Input.GetButtonDown ("Fire3"))
			_player.Vehicle_ToogleSpecial_MP (!_player.GetSpecialStatus ());
	}

	private void DebugLogJoystickButtonPresses()
	{
		int joystickNumber = 1;
		int buttonNumber = 0;
		int keyNumber = 350;
		// Each run of 20 consecutive key numbers maps to one joystick, so i = 25 logs joystick 2,
		// button 5.
		for (int i = 0; i < 60; i++) 
		{
			if (Input.GetKeyDown((keyNumber + i).ToString())) 
			{
				Debug.Log("Pressed! Joystick " + joystickNumber + " Button " + buttonNumber + " @ " + Time.time);
			}
			buttonNumber++;
			if (buttonNumber == 20) 
			{
				buttonNumber = 0;
				joystickNumber++;
			}
		}
	}
}
