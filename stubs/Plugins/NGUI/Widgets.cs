// Replacement for the NGUI plug-in: widgets (UIWidget, UILabel, UISprite, UITexture), UIFont and NGUIText.Alignment; data only, no rendering.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;

	// The rectangle's corners in world space, clockwise from bottom-left, around the widget's centre.
	public Vector3[] worldCorners
	{
		get
		{
			float x = width * 0.5f, y = height * 0.5f;
			return new Vector3[] { transform.TransformPoint(new Vector3(-x, -y, 0f)), transform.TransformPoint(new Vector3(-x, y, 0f)),
				transform.TransformPoint(new Vector3(x, y, 0f)), transform.TransformPoint(new Vector3(x, -y, 0f)) };
		}
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 16;
	public NGUIText.Alignment alignment;
	public UIFont bitmapFont;

	// Lays the text out in its font's glyphs: nothing to do without rendering.
	public void ProcessText()
	{
	}
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIFont : MonoBehaviour
{
	public UIFont replacement;
}

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center }
}
