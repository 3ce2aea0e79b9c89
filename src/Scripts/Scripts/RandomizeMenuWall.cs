using System;
using UnityEngine;

[Serializable]
public class RandomizeMenuWall : MonoBehaviour
{
	public Texture2D[] wallTexs;

	public Material wallMat;

	public new virtual void Awake()
	{
		int num = UnityEngine.Random.Range(0, wallTexs.Length);
		wallMat.mainTexture = wallTexs[num];
		HSBColor hSBColor = new HSBColor(wallTexs[num].GetPixel(0, 0));
		hSBColor.s = 0.23529412f;
		hSBColor.b = 1f;
		RenderSettings.ambientLight = HSBColor.ToColor(hSBColor);
	}
}
