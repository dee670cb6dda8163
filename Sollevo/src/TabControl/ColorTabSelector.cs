/*
 * For each column of ColorTabList, paints a header cell in the column's bounds and then one cell
 * per DataSource row below it, each RowHeight pixels high, and marks the row at SelectedRow with
 * the selection colours. A mouse press turns its height back into a row number, the inverse of
 * that layout.
 */
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace TabControl
{
	/// <summary>
	/// The drop-down list ColorTab opens from its selector button: a header row, then one row per
	/// row of DataSource. A tap on a row sets SelectedRow before Click is raised; the header gives
	/// -1.
	/// </summary>
	public class ColorTabSelector : Control
	{
		internal const int RowHeight = 17;

		public ArrayList ColorTabList = new ArrayList();
		public DataTable DataSource;
		public bool ShowGradient;
		public Color GradientStartColor;
		public Color GradientEndColor;
		public Color SelectionForeColor;
		public Color SelectionBackColor;
		public Color SelectionBorderColor;
		public Color BorderColor;
		public Color HeaderForeColor;
		public Color HeaderBackColor;
		public Font HeaderFont;
		private int selectedRow = -1;

		public int SelectedRow
		{
			get { return selectedRow; }
			set
			{
				selectedRow = value;
				Invalidate();
			}
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
			Invalidate();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Y from 0 to 16 gives -1 for the header, and Y 40 gives 40/17-1 = 1, the second data
			// row. The field is set without Invalidate, and before the base call, so MouseDown
			// handlers see it.
			selectedRow = e.Y / RowHeight - 1;
			base.OnMouseDown(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.Clear(BackColor);
			foreach (ColorTabSelectorItem column in ColorTabList)
			{
				if (ShowGradient)
					Gradient.FillRectangle(e.Graphics, column.Bounds, GradientStartColor, GradientEndColor, 0);
				else
					e.Graphics.FillRectangle(new SolidBrush(HeaderBackColor), column.Bounds);
				StringTools.DrawCenteredText(column.Caption, new SolidBrush(HeaderForeColor), HeaderFont, e.Graphics, column.Bounds);
				// Without a DataSource only the headers are drawn.
				if (DataSource == null)
					continue;
				for (int row = 0; row < DataSource.Rows.Count; row++)
				{
					// Row 0 starts at y 17, one RowHeight below the top, the band the press
					// handler maps to 0.
					Rectangle cell = new Rectangle(column.Bounds.X, (row + 1) * RowHeight, column.Bounds.Width, RowHeight);
					Color fore = ForeColor;
					if (row == selectedRow)
					{
						e.Graphics.FillRectangle(new SolidBrush(SelectionBackColor), cell);
						// Width and height less one keep the outline inside the cell.
						e.Graphics.DrawRectangle(new Pen(SelectionBorderColor), cell.X, cell.Y, cell.Width - 1, cell.Height - 1);
						fore = SelectionForeColor;
					}
					e.Graphics.DrawString(DataSource.Rows[row][column.ColumnName].ToString(), Font, new SolidBrush(fore), cell.X + 2, cell.Y + 2);
				}
			}
			e.Graphics.DrawRectangle(new Pen(BorderColor), 0, 0, Width - 1, Height - 1);
		}
	}

	/// <summary>A column of the selector: its header caption and the DataSource column it shows.</summary>
	public class ColorTabSelectorItem
	{
		public string Caption;
		public Rectangle Bounds;
		public string ColumnName;

		public ColorTabSelectorItem(string caption, Rectangle bounds, string columnName)
		{
			Caption = caption;
			Bounds = bounds;
			ColumnName = columnName;
		}
	}
}
