// Stand-in for the Unity engine (UnityEngine): the Rect value type (x, y, width, height).
namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public float xMax => x + width;
		public float yMax => y + height;

		// Unity: inside when x <= p.x < xMax and y <= p.y < yMax.
		public bool Contains(Vector2 p) => p.x >= x && p.x < xMax && p.y >= y && p.y < yMax;
	}
}
