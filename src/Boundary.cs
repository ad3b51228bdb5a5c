/*
 * Holds a serializable pair of 2D points, min and max, both starting at zero.
 */
using System;
using UnityEngine;

[Serializable]
public class Boundary
{
	public Vector2 min = Vector2.zero;

	public Vector2 max = Vector2.zero;
}
