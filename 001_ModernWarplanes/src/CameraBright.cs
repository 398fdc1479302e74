/*
 * Draws two full-screen overlays, a black fade and a damage flash, by setting their alpha each
 * LateUpdate and hiding any image whose alpha is zero. Brightness moves toward its destination at
 * one unit per second, so Start's fade from 1 to 0 clears in one second. Damage decays five units
 * per second toward its minimum. Every BB_SetBright also restarts a timer that zeroes brightness
 * and damage after two seconds.
 */
using UnityEngine;
using System.Collections;

public class CameraBright : MonoBehaviour {

	public static CameraBright instance;

	const float _BRGHTDEST = 0.0f;
	const float _BRGHTSPEED = 1; // 1 - 10
	
	float _brightAlpha;
	float _brightAlphaDest;
	float _brightAlphaRef;

	[SerializeField] UnityEngine.UI.Image _blackImg;
	[SerializeField] UnityEngine.UI.Image _damageImg;

	public float _damageAlphaMin;
	private float _damageAlpha;

	public float _loadingPrecent;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		BB_SetBright(1.0f, 0.0f); 
	}
	
	// Update is called once per frame
	void LateUpdate () 
	{
		BB_UpdateBright();
		DrawBright();
	}

	public void BB_SetBright(float values = 1, float dest = 0.0f)
	{
		_brightAlpha = values;
		_brightAlphaDest = dest;

		ResetAlphaCoroutine();
	}

	public float BB_GetBright()
	{
		return _brightAlpha;
	}

	public void BB_SetDamage(float values = 1 )
	{
		_damageAlpha = values;
	}

	public void BB_SetDamageMin(float values = 0)
	{
		_damageAlphaMin = values;
	}
	
	void BB_UpdateBright()
	{
		_brightAlpha = Mathf.MoveTowards(_brightAlpha, _brightAlphaDest, Time.deltaTime * _BRGHTSPEED);

		// Decay can pass the minimum by one step. With minimum 0.2, alpha 0.21 and a 0.016 s
		// frame, the alpha lands at 0.13.
		if (_damageAlpha > _damageAlphaMin)
		{
			_damageAlpha -= Time.deltaTime * 5.0f;
		}
	}
	
	void DrawBright()
	{
		if (_brightAlpha != _blackImg.color.a)
		{
			var c1 = _blackImg.color;
			c1.a = _brightAlpha;
			_blackImg.color = c1;
		}
		_blackImg.gameObject.SetActive((_blackImg.color.a > 0.0f));
		if (_damageAlpha != _damageImg.color.a)
		{
			var c2 = _damageImg.color;
			c2.a = _damageAlpha;
			_damageImg.color = c2;
		}
		_damageImg.gameObject.SetActive((_damageImg.color.a > 0.0f));
	}

	Coroutine _resetAlphaCoroutine;

	void ResetAlphaCoroutine()
	{
		// Only the latest call's timer survives, so even a fade to 1 ends cleared two seconds
		// after the last call.
		if (_resetAlphaCoroutine != null)
		{
			StopCoroutine(_resetAlphaCoroutine);
		}

		_resetAlphaCoroutine = StartCoroutine(ResetAlpha());
	}

	IEnumerator ResetAlpha(float delay = 2.0f)
	{
		yield return new WaitForSeconds(delay);

		_brightAlpha = 0;
		_brightAlphaDest = 0;
		_damageAlpha = 0;

		DrawBright();
	}

	public float GetBright()
	{
		return _brightAlpha;
	}
}
