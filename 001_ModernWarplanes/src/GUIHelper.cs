/*
 * Draws solid-colour rectangles in immediate-mode GUI by tinting a shared 4x4 white texture with
 * GUI.color.
 */
using UnityEngine;

public static class GUIHelper
{
	private static Texture2D _whiteTexture;

	public static Texture2D whiteTexture
	{
		get
		{
			// Built on first use and kept; it is rebuilt if Unity destroyed it, since a destroyed
			// texture compares equal to null.
			if (_whiteTexture == null)
			{
				_whiteTexture = new Texture2D(4, 4, TextureFormat.RGBA32, false);
				Color32[] pixels = _whiteTexture.GetPixels32();
				for (int i = 0; i < pixels.Length; i++)
				{
					pixels[i] = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
				_whiteTexture.SetPixels32(pixels);
				_whiteTexture.Apply();
			}
			return _whiteTexture;
		}
	}

	public static void DrawRect(Rect rect, Color color)
	{
		// The previous GUI.color is restored afterwards so later GUI calls are not tinted.
		Color color2 = GUI.color;
		GUI.color = color;
		GUI.DrawTexture(rect, whiteTexture, ScaleMode.StretchToFill, false);
		GUI.color = color2;
	}
}
