/*
 * Inspector data pairing a material with a 2D position and size.
 */
using System;
using UnityEngine;

[Serializable]
public class PositionedMaterial : MonoBehaviour
{
    public Vector2 pos;
    public int size;
    public Material material;
}
