// Stand-in for ControlVault.MenuSuite, which no package registry serves. The server's menu items
// are owner-drawn, so MenuEx measures and draws the text of every item it is given.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ControlVault.MenuSuite
{
	public class VisualStudioMenuPainter : Component
	{
		public VisualStudioMenuPainter(IContainer container)
		{
			container.Add(this);
		}
	}

	public class MenuEx : Component
	{
		public VisualStudioMenuPainter MenuPainter;

		public MenuEx(IContainer container)
		{
			container.Add(this);
		}

		public void SetImageIndex(MenuItem item, int index)
		{
			item.MeasureItem += MeasureItem;
			item.DrawItem += DrawItem;
		}

		void MeasureItem(object sender, MeasureItemEventArgs e)
		{
			Size size = TextRenderer.MeasureText(((MenuItem)sender).Text, SystemInformation.MenuFont);
			e.ItemWidth = size.Width + 8;
			e.ItemHeight = size.Height + 6;
		}

		void DrawItem(object sender, DrawItemEventArgs e)
		{
			bool selected = (e.State & DrawItemState.Selected) != 0;
			e.Graphics.FillRectangle(selected ? SystemBrushes.Highlight : SystemBrushes.Menu, e.Bounds);
			TextRenderer.DrawText(e.Graphics, ((MenuItem)sender).Text, SystemInformation.MenuFont, e.Bounds,
				selected ? SystemColors.HighlightText : SystemColors.MenuText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
		}
	}
}
