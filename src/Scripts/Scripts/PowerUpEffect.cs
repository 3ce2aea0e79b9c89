/*
 * Runs the screen effects of an active power-up. Awake turns on a colour overlay and, as set in
 * the inspector, motion blur, fisheye and a wider field of view on the main camera. Update pulses
 * the overlay between two colours, and StopEffect turns the effects off again. In rainbow mode a
 * random hue is chosen and then cycled over time. When the "FlashyEffects" preference is nonzero,
 * the overlay holds still at its start colour.
 */
using System;
using UnityEngine;

[Serializable]
public class PowerUpEffect : MonoBehaviour
{
	[HideInInspector]
	public Color startColor;

	public Color endColor;

	public bool rainbow;

	public bool motionBlur;

	[Range(0f, 2f)]
	public float motionBlurAmount = 0.5f;

	public bool fisheye;

	public Vector2 fisheyeStrength = new Vector2(0.3f, 0.3f);

	public bool increaseFOV;

	public int increaseFOVAmount = 30;

	private HSBColor rainbowColor;

	private UITexture colorOverlay;

	private GameObject playerCamObj;

	private Camera playerCamera;

	private float startFOV;

	private bool disableFlashy;

	public virtual void Awake()
	{
		// A nonzero preference turns the flashy motion off. Update reads it again each frame, so a
		// change during the effect takes hold at once.
		disableFlashy = PlayerPrefs.GetInt("FlashyEffects", 0) != 0;
		playerCamObj = GameObject.Find("Main Camera");
		playerCamera = (Camera)playerCamObj.GetComponent(typeof(Camera));
		colorOverlay = (UITexture)GameObject.Find("ColorOverlay").GetComponent(typeof(UITexture));
		colorOverlay.enabled = true;
		((MotionBlur)playerCamObj.GetComponent(typeof(MotionBlur))).enabled = motionBlur;
		((MotionBlur)playerCamObj.GetComponent(typeof(MotionBlur))).blurAmount = motionBlurAmount;
		((Fisheye)playerCamObj.GetComponent(typeof(Fisheye))).enabled = fisheye;
		((Fisheye)playerCamObj.GetComponent(typeof(Fisheye))).strengthX = fisheyeStrength.x;
		((Fisheye)playerCamObj.GetComponent(typeof(Fisheye))).strengthY = fisheyeStrength.y;
		if (increaseFOV)
		{
			// The original field of view is saved only here, which is why StopEffect restores it
			// only when increaseFOV is set.
			startFOV = playerCamera.fieldOfView;
			playerCamera.fieldOfView = startFOV + (float)increaseFOVAmount;
		}
		if (rainbow)
		{
			// Random hue at full saturation and 0.8 brightness; start and end then share this
			// colour.
			rainbowColor = new HSBColor(UnityEngine.Random.Range(0f, 1f), 1f, 0.8f, startColor.a);
			startColor = HSBColor.ToColor(rainbowColor);
			endColor = startColor;
		}
		// These alphas apply outside rainbow mode and before the first Update. In rainbow mode,
		// Update replaces them each frame with 0.25 and 0.1.
		startColor.a = 0.1f;
		endColor.a = 0f;
	}

	public virtual void Update()
	{
		disableFlashy = PlayerPrefs.GetInt("FlashyEffects", 0) != 0;
		if (!disableFlashy)
		{
			if (rainbow)
			{
				float hueStep = Time.deltaTime / 10f;
				// The hue grows by a tenth per second, so a full cycle takes about ten seconds; it
				// wraps to 0 on reaching 1.
				rainbowColor.h = ((!(rainbowColor.h + hueStep < 1f)) ? 0f : (rainbowColor.h + hueStep));
				startColor = HSBColor.ToColor(rainbowColor);
				endColor = startColor;
				startColor.a = 0.25f;
				endColor.a = 0.1f;
			}
			// PingPong of realtime × 2 over length 0.5 climbs for 0.25 seconds and falls for 0.25
			// seconds. So the lerp only goes halfway toward endColor and back. Realtime keeps it
			// running when timeScale changes.
			colorOverlay.color = Color.Lerp(startColor, endColor, Mathf.PingPong(Time.realtimeSinceStartup * 2f, 0.5f));
		}
		else
		{
			// With flashy effects off, the overlay holds startColor, and in rainbow mode the hue
			// stops advancing.
			colorOverlay.color = startColor;
		}
	}

	public virtual void StopEffect()
	{
		// Clears the shared reference and turns the camera effects off; this component itself is
		// left in place.
		LevelManager.currPowerUpEffect = null;
		colorOverlay.enabled = false;
		((MotionBlur)playerCamObj.GetComponent(typeof(MotionBlur))).enabled = false;
		((Fisheye)playerCamObj.GetComponent(typeof(Fisheye))).enabled = false;
		if (increaseFOV)
		{
			playerCamera.fieldOfView = startFOV;
		}
	}
}
