using System.Drawing;

namespace Sollevo
{
	/// <summary>
	/// A label's text, font, brush and place, drawn by the tab pages onto their background
	/// picture instead of a Label control.
	/// </summary>
	internal class InvisibleLabel
	{
		internal string Text;
		internal Font font = new Font(FontFamily.GenericSansSerif, 8F, FontStyle.Bold);
		internal Brush brush;
		internal Point location;

		internal InvisibleLabel(string text, Color color, Point location)
		{
			Text = text;
			brush = new SolidBrush(color);
			this.location = location;
		}
	}
}
