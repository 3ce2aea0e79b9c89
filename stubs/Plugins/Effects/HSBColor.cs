// Replacement for the HSBColor utility: a colour as hue, saturation, brightness and alpha (each 0..1), to and from Color.
using UnityEngine;

public struct HSBColor
{
	public float h, s, b, a;

	public HSBColor(float h, float s, float b, float a)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public HSBColor(Color col)
	{
		float max = Mathf.Max(col.r, Mathf.Max(col.g, col.b));
		float delta = max - Mathf.Min(col.r, Mathf.Min(col.g, col.b));
		float hue = delta == 0f ? 0f : max == col.r ? (col.g - col.b) / delta : max == col.g ? 2f + (col.b - col.r) / delta : 4f + (col.r - col.g) / delta;
		h = hue < 0f ? hue / 6f + 1f : hue / 6f;
		s = max > 0f ? delta / max : 0f;
		b = max;
		a = col.a;
	}

	public static Color ToColor(HSBColor hsb)
	{
		float sector = (hsb.h - Mathf.Floor(hsb.h)) * 6f;
		int i = (int)sector;
		float f = sector - i;
		float p = hsb.b * (1f - hsb.s), q = hsb.b * (1f - hsb.s * f), t = hsb.b * (1f - hsb.s * (1f - f));
		switch (i % 6)
		{
			case 0: return new Color(hsb.b, t, p, hsb.a);
			case 1: return new Color(q, hsb.b, p, hsb.a);
			case 2: return new Color(p, hsb.b, t, hsb.a);
			case 3: return new Color(p, q, hsb.b, hsb.a);
			case 4: return new Color(t, p, hsb.b, hsb.a);
			default: return new Color(hsb.b, p, q, hsb.a);
		}
	}
}
