/*
 * Scrolls the renderer's texture vertically at scrollSpeed UV units per second. The offset is
 * computed from Time.time, not accumulated, and reading rend.material gives this renderer its own
 * material instance.
 */
using System;
using UnityEngine;

[Serializable]
public class ScrollTextureY : MonoBehaviour
{
	public float scrollSpeed;

	public Renderer rend;

	public virtual void Update()
	{
		rend.material.mainTextureOffset = new Vector2(0f, Time.time * scrollSpeed);
	}
}
