/*
 * A modal pen dialog: a list of six colour names and a size box from 1 to 10. When the form
 * closes, by OK or any other way, the chosen colour and size are copied into color and sizePen, so
 * the caller reads them after ShowDialog returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Sollevo
{
	/// <summary>
	/// Dialog of the presentation window that picks the pen: its colour and its size.
	/// </summary>
	internal class DrawTypePicker : Form
	{
		internal Color color = Color.Red;
		internal int sizePen = 2;

		private static readonly Color[] colors = { Color.Red, Color.Blue, Color.Green, Color.Yellow, Color.Black, Color.White };
		private ListBox listBoxColor = new ListBox();
		private NumericUpDown numericUpDownSize = new NumericUpDown();
		private Label labelSize = new Label();
		private Button buttonOk = new Button();

		internal DrawTypePicker()
		{
			Text = "Pen / Color";
			ClientSize = new Size(200, 170);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			foreach (Color c in colors)
				listBoxColor.Items.Add(c.Name);
			// Starting at index 0 keeps an item selected, so the Closing handler has an index to
			// read.
			listBoxColor.SelectedIndex = 0;
			listBoxColor.Bounds = new Rectangle(8, 8, 184, 96);
			labelSize.Text = "Pen size";
			labelSize.Bounds = new Rectangle(8, 112, 80, 20);
			// Minimum and Maximum are set before Value, which must lie between them.
			numericUpDownSize.Minimum = 1;
			numericUpDownSize.Maximum = 10;
			numericUpDownSize.Value = sizePen;
			numericUpDownSize.Bounds = new Rectangle(96, 110, 96, 20);
			buttonOk.Text = "OK";
			buttonOk.DialogResult = DialogResult.OK;
			buttonOk.Bounds = new Rectangle(60, 138, 80, 24);
			AcceptButton = buttonOk;
			Controls.AddRange(new Control[] { listBoxColor, labelSize, numericUpDownSize, buttonOk });
			Closing += new System.ComponentModel.CancelEventHandler(DrawTypePicker_Closing);
		}

		private void DrawTypePicker_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Items were added in the order of colors, so the list index picks the same entry; for
			// example, index 1 gives Blue.
			color = colors[listBoxColor.SelectedIndex];
			sizePen = (int)numericUpDownSize.Value;
		}
	}
}
