/*
 * Default look for a ColorTab's strip and tab selector: light steel blue tabs with steel blue
 * borders and a pale turquoise selected tab. Gradients and separators are off, and the 8 point
 * font turns bold for the selected tab.
 */
using System.Drawing;

namespace TabControl
{
	/// <summary>
	/// Colours and fonts of a ColorTab's strip and of its tab selector.
	/// </summary>
	public class ColorTabStyle
	{
		public bool ShowGradient = false;
		public bool ShowSeparator = false;
		public Color BackColor = Color.LightSteelBlue;
		public Color BackColorSelected = Color.PaleTurquoise;
		public Color ForeColor = Color.Black;
		public Color ForeColorSelected = Color.Black;
		public Color BorderColor = Color.SteelBlue;
		public Color SeparatorColor = Color.SteelBlue;
		public Color GradientStartColor = Color.White;
		public Color GradientEndColor = Color.LightSteelBlue;
		public Color GradientStartColorSelected = Color.White;
		public Color GradientEndColorSelected = Color.PaleTurquoise;
		public Font Font = new Font(FontFamily.GenericSansSerif, 8F);
		public Font FontSelected = new Font(FontFamily.GenericSansSerif, 8F, FontStyle.Bold);
	}
}
