using System.Drawing;
using System.Drawing.Drawing2D;

namespace TabControl
{
	public class Gradient
	{
		/// <summary>Fills the rectangle from start to end colour: top to bottom for direction 0,
		/// else left to right. An empty rectangle is left alone.</summary>
		public static void FillRectangle(Graphics g, Rectangle r, Color start, Color end, int direction)
		{
			if (r.Width <= 0 || r.Height <= 0)
			{
				return;
			}
			using (LinearGradientBrush brush = new LinearGradientBrush(r, start, end, direction == 0 ? LinearGradientMode.Vertical : LinearGradientMode.Horizontal))
			{
				g.FillRectangle(brush, r);
			}
		}
	}

	public class DrawShape
	{
		/// <summary>A filled triangle in the rectangle, pointing left (1), right (2), up (3) or
		/// down (4).</summary>
		public static void Triangle(Graphics g, Rectangle r, Color color, int direction)
		{
			Point[] points;
			switch (direction)
			{
				case 1:
					points = new Point[] { new Point(r.Right, r.Top), new Point(r.Right, r.Bottom), new Point(r.Left, r.Top + r.Height / 2) };
					break;
				case 2:
					points = new Point[] { new Point(r.Left, r.Top), new Point(r.Left, r.Bottom), new Point(r.Right, r.Top + r.Height / 2) };
					break;
				case 3:
					points = new Point[] { new Point(r.Left, r.Bottom), new Point(r.Right, r.Bottom), new Point(r.Left + r.Width / 2, r.Top) };
					break;
				default:
					points = new Point[] { new Point(r.Left, r.Top), new Point(r.Right, r.Top), new Point(r.Left + r.Width / 2, r.Bottom) };
					break;
			}
			using (SolidBrush brush = new SolidBrush(color))
			{
				g.FillPolygon(brush, points);
			}
		}
	}

	public class StringTools
	{
		public static void DrawCenteredText(string text, Brush brush, Font font, Graphics g, Rectangle r)
		{
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;
			g.DrawString(text, font, brush, r, format);
		}
	}
}
