// Replacement for the NGUI plug-in: layout (UIGrid, UIPanel clipping, UIScrollView, UICenterOnChild).
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	void Start()
	{
		Reposition();
	}

	// Places the active children in child order, cellWidth apart along a row of maxPerLine (0: one row), rows cellHeight apart going down.
	public void Reposition()
	{
		int n = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			int column = maxPerLine > 0 ? n % maxPerLine : n, row = maxPerLine > 0 ? n / maxPerLine : 0;
			t.localPosition = new Vector3(column * cellWidth, -row * cellHeight, t.localPosition.z);
			n++;
		}
	}
}

public class UIPanel : MonoBehaviour
{
	public Rect baseClipRegion;
	public Vector2 clipOffset;

	// Whether the quad (world corners) overlaps the clip window: baseClipRegion (centre x, y; width, height) moved by clipOffset, in the panel's space; no size clips nothing.
	public bool IsVisible(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
	{
		if (baseClipRegion.width <= 0f || baseClipRegion.height <= 0f) return true;
		float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
		foreach (Vector3 w in new[] { a, b, c, d })
		{
			Vector3 p = transform.InverseTransformPoint(w);
			x0 = Mathf.Min(x0, p.x);
			x1 = Mathf.Max(x1, p.x);
			y0 = Mathf.Min(y0, p.y);
			y1 = Mathf.Max(y1, p.y);
		}
		float x = baseClipRegion.x + clipOffset.x, y = baseClipRegion.y + clipOffset.y, hw = baseClipRegion.width * 0.5f, hh = baseClipRegion.height * 0.5f;
		return x1 > x - hw && x0 < x + hw && y1 > y - hh && y0 < y + hh;
	}
}

public class UIScrollView : MonoBehaviour
{
	// Moves the content by relative while its panel's clip window stays in place.
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = GetComponent<UIPanel>();
		if (p) p.clipOffset -= new Vector2(relative.x, relative.y);
	}
}

public class UICenterOnChild : MonoBehaviour
{
	// Scrolls the enclosing scroll view so that target sits at the centre of its panel's clip window.
	public void CenterOn(Transform target)
	{
		UIScrollView sv = GetComponentInParent<UIScrollView>();
		if (!sv) return;
		UIPanel p = sv.GetComponent<UIPanel>();
		Vector3 q = sv.transform.InverseTransformPoint(target.position);
		sv.MoveRelative(new Vector3(p.baseClipRegion.x + p.clipOffset.x - q.x, p.baseClipRegion.y + p.clipOffset.y - q.y, 0f));
	}
}
