/*
 * Picks a random wall texture for the menu material and tints the scene's ambient light with the
 * hue of that texture's bottom-left pixel, at a fixed saturation and full brightness.
 */
using System;
using UnityEngine;

[Serializable]
public class RandomizeMenuWall : MonoBehaviour
{
	public Texture2D[] wallTexs;

	public Material wallMat;

	public virtual void Awake()
	{
		int texInd = UnityEngine.Random.Range(0, wallTexs.Length);
		wallMat.mainTexture = wallTexs[texInd];
		// GetPixel needs the texture to be readable in its import settings.
		HSBColor hSBColor = new HSBColor(wallTexs[texInd].GetPixel(0, 0));
		hSBColor.s = 0.23529412f;
		hSBColor.b = 1f;
		RenderSettings.ambientLight = HSBColor.ToColor(hSBColor);
	}
}
