// Stand-in for the XPExplorerBar library, which no package registry serves: a pane that stacks
// its expandos, an expando that shows its title above its items, and a task item that is
// clickable text.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace XPExplorerBar
{
	public class TaskPane : ScrollableControl, ISupportInitialize
	{
		public TaskPane()
		{
			BackColor = Color.LightSteelBlue;
		}

		public ControlCollection Expandos
		{
			get { return Controls; }
		}

		/// <summary>Stacks the expandos from the top, AutoScrollMargin apart.</summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			int top = AutoScrollMargin.Height;
			foreach (Control expando in Controls)
			{
				expando.SetBounds(AutoScrollMargin.Width, top, Width - 2 * AutoScrollMargin.Width, expando.Height);
				top += expando.Height + AutoScrollMargin.Height;
			}
			base.OnLayout(levent);
		}

		public void BeginInit() { }
		public void EndInit() { }
	}

	public class Expando : Panel, ISupportInitialize
	{
		const int TitleHeight = 24;

		public Expando()
		{
			BackColor = Color.AliceBlue;
		}

		public int ExpandedHeight
		{
			get { return Height; }
			set { Height = value; }
		}

		public ControlCollection Items
		{
			get { return Controls; }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle title = new Rectangle(0, 0, Width, TitleHeight);
			e.Graphics.FillRectangle(Brushes.SteelBlue, title);
			using (Font font = new Font(Font, FontStyle.Bold))
				TextRenderer.DrawText(e.Graphics, Text, font, title, Color.White, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
		}

		public void BeginInit() { }
		public void EndInit() { }
	}

	public class TaskItem : Label
	{
		public TaskItem()
		{
			Size = new Size(150, 16);
			ForeColor = Color.Navy;
			Cursor = Cursors.Hand;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			using (Brush brush = new SolidBrush(ForeColor))
				e.Graphics.DrawString(Text, Font, brush, 0, 0);
		}
	}
}
