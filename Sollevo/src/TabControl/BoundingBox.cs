using System.Collections;
using System.Drawing;

namespace TabControl
{
	/// <summary>
	/// An area ColorTab painted, with what it stands for: a page, or "TabSelector" for the
	/// drop-down button.
	/// </summary>
	public class BoundingBox
	{
		public object Tag;
		public Rectangle Bounds;

		public BoundingBox(object tag, Rectangle bounds)
		{
			Tag = tag;
			Bounds = bounds;
		}

		public BoundingBox(object tag, int x, int y, int width, int height) : this(tag, new Rectangle(x, y, width, height))
		{
		}
	}

	public class BoundingBoxCollection : ArrayList
	{
		/// <summary>The first box, in the order added, that holds the point; null if none.</summary>
		public BoundingBox HitTest(int x, int y)
		{
			foreach (BoundingBox box in this)
			{
				if (box.Bounds.Contains(x, y))
				{
					return box;
				}
			}
			return null;
		}
	}
}
