/*
 * Component holding a shader, sprite textures, padding and a maximum size.
 */
using UnityEngine;
using System.Collections.Generic;

public class AtlasHelper : MonoBehaviour
{
	public Shader customShader;
	public List<Texture2D> sprites;
	public int padding = 2;
	public int maxSize = 2048;
}
