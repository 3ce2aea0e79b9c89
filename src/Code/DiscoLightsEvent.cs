using UnityEngine;
using UnityEngine.SceneManagement;
using System;

// Rotates the room's main light source, and also changes the color and intensity of the light
[System.Serializable]
public class DiscoLightsEvent : EventObject
{
	public float freq;							// Frequency that lights change color
	public float intensity;						// New intensity
	public Texture2D lightCookie;				// New light cookie (shape, etc.)
	
	public float lightSpeed;						// Speed of rotation
	
	bool inDisco;								// We are in disco roll
	float discoTimer;								// Light change time cap
	
	HSBColor startColor;							// Old color
	float startInt;								// Old intensity
	
	Quaternion startRot;							// Old rotation
	Texture startCookie;							// Old cookie
	
	GameObject newLight;
	Light newLightLight;

	// Defaults
	public DiscoLightsEvent()
	{
		freq = 1;
		intensity = 1.5f;
		lightSpeed = 10;
	}
	
	// Change lighting
	public virtual void Update()
	{
		if(inDisco)
		{
			// Rotate light around
			LevelManager.roomManager.roomLight.transform.RotateAround(Vector3.zero, Vector3.up, lightSpeed * Time.deltaTime);
			
			// Change light color
			if(discoTimer >= freq)
			{
				// Only the hue is random; saturation is full and the original brightness and alpha
				// are kept.
				LevelManager.roomManager.roomLight.color = HSBColor.ToColor(new HSBColor(UnityEngine.Random.Range(0f, 1f), 1, startColor.b, startColor.a));
				
				discoTimer = 0;
			}
			
			discoTimer += Time.deltaTime;
		}
	}
	
	// Change color, intensity, and cookie
	public override void StartEvent()
	{
		inDisco = true;
		
		// A dim (0.3) directional light with the room light's original color and direction,
		// removed again in StopEvent.
		newLight = new GameObject("TempLight");
		newLightLight = (Light)newLight.AddComponent(typeof(Light));
		
		newLightLight.type = LightType.Directional;
		newLightLight.intensity = 0.3f;
		newLightLight.color = LevelManager.roomManager.roomLight.color;
		
		newLight.transform.position = LevelManager.roomManager.roomLight.transform.position;
		newLight.transform.rotation = LevelManager.roomManager.roomLight.transform.rotation;

		// Set new values
		startInt = LevelManager.roomManager.roomLight.intensity;
		LevelManager.roomManager.roomLight.intensity = intensity;
		
		startCookie = LevelManager.roomManager.roomLight.cookie;
		LevelManager.roomManager.roomLight.cookie = lightCookie;

		startColor = new HSBColor(LevelManager.roomManager.roomLight.color);
		LevelManager.roomManager.roomLight.color = HSBColor.ToColor(new HSBColor(UnityEngine.Random.Range(0f, 1f), 1, startColor.b, startColor.a));
		
		// Saved at the start so StopEvent can undo all the rotation done in Update.
		startRot = LevelManager.roomManager.roomLight.transform.rotation;
	}
	
	// Restore old values
	public override void StopEvent()
	{
		inDisco = false;

		Destroy(newLight);
		
		LevelManager.roomManager.roomLight.intensity = startInt;
		LevelManager.roomManager.roomLight.cookie = startCookie;
		
		LevelManager.roomManager.roomLight.color = HSBColor.ToColor(startColor);
		
		LevelManager.roomManager.roomLight.transform.rotation = startRot;

		// Called after the light is restored, so the base stop step sees the original lighting.
		base.StopEvent();
	}
}
