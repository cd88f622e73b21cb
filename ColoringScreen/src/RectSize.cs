/*
 * Serializable layout values for a rect; anchors and pivot default to (0, 1), size to 1920 by
 * 1080, scale to one and rotation to zero.
 */
using System;
using UnityEngine;

[Serializable()]
public class RectSize
{
	public Vector2 AnchorMin = new Vector2(0, 1);
	public Vector2 AnchorMax = new Vector2(0, 1);
	public Vector2 Pivot = new Vector2(0, 1);
	public Vector2 Position = new Vector2(0, 0);
	public Vector2 Size = new Vector2(1920, 1080);
	public Vector3 Scale = Vector3.one;
	public Vector3 Rotation = Vector3.zero;
}
