// Stand-in for the camera image effects MotionBlur and Fisheye: the settings the game sets; nothing is drawn.
using UnityEngine;

public class MotionBlur : MonoBehaviour
{
	public float blurAmount;
}

public class Fisheye : MonoBehaviour
{
	public float strengthX;
	public float strengthY;
}
