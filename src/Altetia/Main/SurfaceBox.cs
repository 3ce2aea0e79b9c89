/*
 * A node in a binary tree of rectangles, with two child boxes and an occupied flag.
 */
using UnityEngine;
using System;

[System.Serializable]
public class SurfaceBox
{
	public Rect space;
	public SurfaceBox childLeft;
	public SurfaceBox childRight;
	public bool occupied;
	public SurfaceBox (Rect ss) { space = ss; }
}
