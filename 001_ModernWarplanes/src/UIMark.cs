/*
 * Serializable marker settings: a name plus distance-ranged levels, each with a sprite, name
 * drawing and distance-based alpha options.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class UIMark
{
	[Serializable]
	public class MarkLod
	{
		public Sprite sprite;
		public int DistanceMin;
		public int DistanceMax;
		public bool DrawName;
		public bool AlphaDistance;
		public float AlphaError = 0.25f;
	} // end class

	public string Name;
	public List<MarkLod> MarkList;
} // end class
