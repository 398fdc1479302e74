/*
 * Static immediate-mode GUI helpers that set GUI.color and draw a texture centred on a point.
 */
using UnityEngine;

[AddComponentMenu("Black Bird/Systems/BB_GUI")]
public class BB_GUI : MonoBehaviour
{
	public static Color SetCustomColor(float r, float g, float b, float a = 1)
	{
		Color _gColor = GUI.color;

		_gColor.r = r;
		_gColor.g = g;
		_gColor.b = b;
		_gColor.a = a;

		GUI.color = _gColor;
		return GUI.color;
	}


	public static void DrawElement(Texture el, float x, float y, float aspect = 1f)
	{
		// x and y are the centre; el.width / 2 is integer division, so odd sizes shift the rect
		// half a pixel.
		GUI.DrawTexture(new Rect(x - el.width / 2, y - el.height / 2, el.width, el.height), el, ScaleMode.ScaleToFit, true, aspect);
	}
}
