// Replacement for the NGUI plug-in: TweenScale, the local scale going from "from" to "to" over duration seconds of real time.
using UnityEngine;

public class TweenScale : MonoBehaviour
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	public float duration = 1f;
	float factor, direction = 1f;

	public void PlayForward()
	{
		direction = 1f;
		enabled = true;
	}

	public void PlayReverse()
	{
		direction = -1f;
		enabled = true;
	}

	public void ResetToBeginning()
	{
		factor = direction > 0f ? 0f : 1f;
		Sample();
	}

	// Runs while enabled, on unscaled time (UI tweens go on while the game is paused); stops at the end it heads for.
	void Update()
	{
		factor = Mathf.Clamp01(factor + direction * Time.unscaledDeltaTime / Mathf.Max(duration, 1e-5f));
		Sample();
		if (factor == (direction > 0f ? 1f : 0f)) enabled = false;
	}

	void Sample()
	{
		transform.localScale = Vector3.Lerp(from, to, factor);
	}
}
