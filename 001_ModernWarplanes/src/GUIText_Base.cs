/*
 * Fades a GUIText out with a flickering red-green tint, then destroys its object after _textTimer
 * seconds.
 */
using UnityEngine;

public abstract class GUIText_Base : MonoBehaviour
{
	private GUIText _textCmp;
	public float _textTimer;
	private float _textAlpha = 1f;

	// Use this for initialization
	private void Awake ()
	{
		_textCmp = this.gameObject.GetComponentSafe<GUIText> ();
	}

	private void Start ()
	{
		Destroy(this.gameObject, _textTimer);
	}

	private void FixedUpdate ()
	{
		// Alpha falls half a unit per second, so it reaches zero after two seconds, whatever
		// _textTimer is.
		_textAlpha -= Time.deltaTime / 2;
		Color textColor = GUI.color;
		textColor.r = Random.value;
		textColor.g = Random.value;
		textColor.b = 1f;
		textColor.a = _textAlpha;
		_textCmp.material.color = textColor;
		GUI.color = textColor;
	}

	private void OnDestroy ()
	{
	}
}  // end class
