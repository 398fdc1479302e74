/*
 * Holds a single texture as a serializable field.
 */
using System;
using UnityEngine;

[Serializable]
public class Camouflage
{
    public Texture Texture;
}
