/*
 * Draws its own strip of tabs along the top or bottom edge and shows one child page at a time,
 * collapsing the other pages to zero width. The pages live directly in this panel's Controls,
 * reached through ColorTabPageCollection, and SelectedIndex is an index into that same list.
 * OnPaint lays the tabs out left to right starting at -_TabOffset and records each tab's rectangle
 * in _BoundingBoxes. Mouse clicks are hit-tested against those rectangles, so clicking and
 * ScrollIntoView both use the layout of the last paint. When the tabs overflow, or the selector is
 * set to show always, a small button opens a drop-down list of all tab texts, placed on the parent
 * control.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace TabControl
{
	public class ColorTab : System.Windows.Forms.Panel
	{
		#region Private Variables

		/// <summary>
		/// Backing delegate for SelectedTabChanged; the add and remove accessors lock on the
		/// instance while they combine or remove handlers.
		/// </summary>
		private System.EventHandler SelectedTabChangedEvent;
		/// <summary>
		/// Hit rectangles from the most recent paint, in drawing order; OnPaint clears and rebuilds
		/// them, and the selector button, when drawn, is put at index 0.
		/// </summary>
		private BoundingBoxCollection _BoundingBoxes;

		private ColorTabPageCollection _ColorTabPages;

		private System.Windows.Forms.ImageList _ImageList;

		/// <summary>
		/// -1 means no selection; SelectedTab then returns null because the failing indexer call is
		/// caught.
		/// </summary>
		private int _SelectedIndex;

		private ShowTabSelector _ShowTabSelector;
		private int _TabHeight;
		/// <summary>
		/// Horizontal scroll of the strip in pixels: the first tab is drawn at x = -_TabOffset;
		/// ScrollIntoView moves it and never leaves it below 0 when scrolling left.
		/// </summary>
		private int _TabOffset;
		private ColorTabPosition _TabPosition;
		private ColorTabSelector _TabSelector;
		private ColorTabStyle _TabStyle;

		#endregion Private Variables

		#region Events

		public event System.EventHandler SelectedTabChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { SelectedTabChangedEvent = (System.EventHandler)Delegate.Combine(SelectedTabChangedEvent, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { SelectedTabChangedEvent = (System.EventHandler)Delegate.Remove(SelectedTabChangedEvent, value); }
		}

		#endregion Events

		#region Constructor

		/// <summary>
		/// The selector list starts hidden and has no parent until it is first opened; the page
		/// collection wraps this control's Controls, so it needs this instance.
		/// </summary>
		public ColorTab()
		{
			_SelectedIndex = -1;
			_TabHeight = 20;
			_TabStyle = new ColorTabStyle();
			SelectedTabChangedEvent = null;

			_TabSelector = new ColorTabSelector();
			_TabSelector.Visible = false;
			_TabSelector.Click += new System.EventHandler(TabSelectorList_Click);
			_TabSelector.LostFocus += new System.EventHandler(TabSelectorList_LostFocus);

			_BoundingBoxes = new BoundingBoxCollection();

			_ColorTabPages = new ColorTabPageCollection(this);

			_SelectedIndex = -1;
		}

		#endregion Constructor

		#region Private Methods

		/// <summary>
		/// With transparent set, the colour of the top-left pixel is used as both ends of the
		/// colour key, so every pixel of exactly that colour is left undrawn.
		/// </summary>
		private void DrawImage(Graphics g, Rectangle r, Bitmap bmp, bool transparent)
		{
			ImageAttributes ia = new ImageAttributes();

			if (transparent)
			{
				ia.SetColorKey(bmp.GetPixel(0, 0), bmp.GetPixel(0, 0));
			}

			g.DrawImage(bmp, r, 0, 0, bmp.Width, bmp.Height, GraphicsUnit.Pixel, ia);
		}

		/// <summary>
		/// Draws the drop-down button 20 px in from the right edge, 17 px wide and _TabHeight - 6
		/// tall (14 at the default height of 20), then registers it for hit testing.
		/// </summary>
		private void OnPaintTabSelector(Graphics g, int y)
		{
			Rectangle selector = new Rectangle(this.Width - 20, y + 2, 17, _TabHeight - 6);

			if (_TabStyle.ShowGradient)
			{
				if (_TabPosition == ColorTabPosition.Top)
				{
					Gradient.FillRectangle(g, selector, _TabStyle.GradientEndColor, _TabStyle.GradientStartColor, 0);
				}
				else
				{
					// Moved down 1 px to line up with the non-selected tabs, which are drawn at
					// top + 1 in the bottom position.
					selector.Y += 1;
					Gradient.FillRectangle(g, selector, _TabStyle.GradientStartColor, _TabStyle.GradientEndColor, 0);
				}
			}
			else
			{
				if (_TabPosition == ColorTabPosition.Top)
				{
					g.FillRectangle(new SolidBrush(_TabStyle.BackColor), selector);
				}
				else
				{
					selector.Y += 1;
					g.FillRectangle(new SolidBrush(_TabStyle.BackColor), selector);
				}
			}

			// Registered before the tabs, so a hit test returning the first match prefers this
			// button to the tab it is drawn over.
			_BoundingBoxes.Insert(0, new BoundingBox("TabSelector", selector));

			g.DrawRectangle(new Pen(_TabStyle.BorderColor), selector);

			// The arrow is drawn inside the button inset by a quarter of its width on every side:
			// 17 / 4 = 4, so the 17 px box shrinks to 9 px.
			int borderoffset = selector.Width / 4;
			selector.Inflate(-borderoffset, -borderoffset);

			if (this.ColorTabPosition == ColorTabPosition.Top)
			{
				DrawShape.Triangle(g, selector, _TabStyle.ForeColor, 4);
			}
			else
			{
				DrawShape.Triangle(g, selector, _TabStyle.ForeColor, 3);
			}
		}

		/// <summary>
		/// Scrolls the strip so the selected tab is fully visible, keeping 30 px clear at the right
		/// for the selector button. Example: Width 200 and the tab's Right at 190 gives an
		/// overshoot of 20, so _TabOffset grows by 50. A tab cut off on the left scrolls left by
		/// its overhang plus 30, clamped at 0. If the selected tab has no box from the last paint,
		/// nothing moves.
		/// </summary>
		private void ScrollIntoView()
		{
			foreach (BoundingBox bb in _BoundingBoxes)
			{
				if (bb.Tag == this.SelectedTab)
				{
					Rectangle r = bb.Bounds;

					if (r.Right > this.Width - 30)
					{
						int offset = r.Right - (this.Width - 30);
						_TabOffset += offset + 30;
						this.Invalidate();
					}
					else if (r.Left < 0)
					{
						_TabOffset = _TabOffset + r.Left - 30;
						if (_TabOffset < 0)
						{
							_TabOffset = 0;
						}
						this.Invalidate();
					}

					return;
				}
			}
		}

		/// <summary>
		/// Every page is made visible, but only the selected one gets real bounds, a 2 px margin
		/// inside the area beside the strip. Example with the tabs on top, Height 200 and
		/// _TabHeight 20: the page gets (2, 21, Width - 4, 177).
		/// </summary>
		private void ShowTabs()
		{
			foreach (Control c in this.Controls)
			{
				int i = this.Controls.IndexOf(c);

				c.Visible = true;

				if (i != this.SelectedIndex)
				{
					c.Width = 0;
				}
				else
				{
					if (this.ColorTabPosition == ColorTabPosition.Top)
					{
						c.Bounds = new Rectangle(2, _TabHeight + 1, this.Width - 4, this.Height - (_TabHeight + 3));
					}
					else
					{
						c.Bounds = new Rectangle(2, 2, this.Width - 4, this.Height - (_TabHeight + 3));
					}
				}
			}
		}

		/// <summary>
		/// Rows were added in page order, so the clicked row number is used directly as the tab
		/// index.
		/// </summary>
		private void TabSelectorList_Click(object s, System.EventArgs e)
		{
			if (_TabSelector.SelectedRow >= 0)
			{
				this.SelectedIndex = _TabSelector.SelectedRow;
				_TabSelector.Visible = false;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Closing on lost focus lets a click anywhere else dismiss the open list.
		/// </summary>
		private void TabSelectorList_LostFocus(object s, System.EventArgs e)
		{
			_TabSelector.Visible = false;
			this.Invalidate();
		}

		#endregion Private Methods

		#region Public Methods

		/// <summary>
		/// Hit-tests the boxes from the last paint. Because the selector box is inserted first, it
		/// wins over the tab drawn under it. A click on a tab selects it. A click on the button
		/// toggles the list, which is rebuilt from the current tab texts each time it opens.
		/// </summary>
		public void HandleClick(int x, int y)
		{
			BoundingBox bb = _BoundingBoxes.HitTest(x, y);

			if (bb != null && bb.Tag != null)
			{
				if (bb.Tag is ColorTabPage)
				{
					SelectTab((ColorTabPage)bb.Tag);
					_TabSelector.Visible = false;
				}
				else if (bb.Tag is string && (bb.Tag as string) == "TabSelector")
				{
					if (_TabSelector.Visible)
					{
						_TabSelector.Visible = false;
						this.Invalidate();
					}
					else
					{
						// A single-column table filled in page order, so row i names page i.
						System.Data.DataTable _DataSource = new System.Data.DataTable();
						_DataSource.Columns.Add("TabName", typeof(string));

						foreach (ColorTabPage p in this._ColorTabPages)
						{
							_DataSource.Rows.Add(new object[] { p.TabText });
						}

						if (this.ColorTabPosition == ColorTabPosition.Top)
						{
							// With the tabs on top, the list hangs below the strip. Its height is
							// one header row plus one row per tab, plus 2 px, capped by the
							// parent's height below this control. Example: five tabs give 6 *
							// RowHeight + 2.
							int owningListViewHeight = this.Parent.Height - this.Top;
							int gridheight = _DataSource.Rows.Count;

							_TabSelector.Bounds = new System.Drawing.Rectangle(
								this.Right - 100 - 2,
								this.Top + _TabHeight,
								100,
								Math.Min(owningListViewHeight, (gridheight + 1) * ColorTabSelector.RowHeight) + 2);						
						}
						else
						{
							// The list grows upward, so the space above the strip caps it.
							int owningListViewHeight = this.Bottom - _TabHeight;
							int gridheight = _DataSource.Rows.Count;
							// Same header-plus-rows height, capped by the space above the strip;
							// the list's bottom is placed at the strip's top.
							int height = Math.Min(owningListViewHeight, (gridheight + 1) * ColorTabSelector.RowHeight);

							_TabSelector.Bounds = new System.Drawing.Rectangle(
								this.Right - 100 - 2,
								this.Bottom - _TabHeight - height,
								100,
								height);
						}

						// The list's columns, data and colours are set between BeginInit and
						// EndInit, and the colours are copied from the current tab style.
						_TabSelector.BeginInit();

						_TabSelector.ColorTabList.Add(new ColorTabSelectorItem("Select Tab", new Rectangle(0, 0, 100, ColorTabSelector.RowHeight), "TabName"));
						_TabSelector.DataSource = _DataSource;
						_TabSelector.GradientStartColor = _TabStyle.GradientStartColor;
						_TabSelector.GradientEndColor = _TabStyle.GradientEndColor;
						_TabSelector.BackColor = _TabStyle.BackColor;
						_TabSelector.ForeColor = _TabStyle.ForeColor;
						_TabSelector.SelectionForeColor = _TabStyle.ForeColorSelected;
						_TabSelector.SelectionBackColor = _TabStyle.BackColorSelected;
						_TabSelector.SelectionBorderColor = _TabStyle.BorderColor;
						_TabSelector.BorderColor = _TabStyle.BorderColor;
						_TabSelector.HeaderForeColor = _TabStyle.ForeColor;
						_TabSelector.HeaderFont = _TabStyle.Font;
						_TabSelector.HeaderBackColor = _TabStyle.BackColor;
						_TabSelector.ShowGradient = _TabStyle.ShowGradient;
						_TabSelector.EndInit();

						// The current tab is preselected in the list. The list is parented to this
						// control's parent so it can extend past this control's bounds. It takes
						// focus so the LostFocus handler can close it.
						_TabSelector.SelectedRow = this.SelectedIndex;
						_TabSelector.Parent = this.Parent;
						_TabSelector.BringToFront();
						_TabSelector.Visible = true;
						_TabSelector.Focus();
						this.Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// Repaints only the strip: the top or bottom _TabHeight pixels, depending on the position.
		/// </summary>
		public void InvalidateTabs()
		{
			if (this.ColorTabPosition == ColorTabPosition.Top)
			{
				this.Invalidate(new Rectangle(0, 0, this.Width, _TabHeight));
			}
			else
			{
				this.Invalidate(new Rectangle(0, this.Height - _TabHeight, this.Width, _TabHeight));
			}
		}

		public void OnSelectedTabChanged(EventArgs e)
		{
			if (SelectedTabChangedEvent != null)
			{
				SelectedTabChangedEvent(this, e);
			}
		}

		/// <summary>
		/// The index comes from Controls, so a page that is not a child gives -1 and clears the
		/// selection.
		/// </summary>
		public void SelectTab(ColorTabPage tab)
		{
			this.SelectedIndex = this.Controls.IndexOf(tab);
		}

		#endregion Public Methods

		#region Protected Methods

		/// <summary>
		/// Any mouse button pressed over the control is treated as a click.
		/// </summary>
		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseDown(e);
			this.HandleClick(e.X, e.Y);
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle r;

			// Y of the strip: 0 on top, or Height - _TabHeight at the bottom.
			int top = (this.ColorTabPosition == ColorTabPosition.Top) ? 0 : (this.Height - _TabHeight);

			// Cleared before the tabs are laid out again, so stale rectangles from a previous
			// offset or size never get hit.
			_BoundingBoxes.Clear();

			SolidBrush bb = new SolidBrush(_TabStyle.BorderColor);

			bool usingimagelist = false;
			int left = -_TabOffset;
			int left_selected = left;

			int width;
			foreach (ColorTabPage tp in _ColorTabPages)
			{
				// Once any page has a valid image, this flag stays true for all later tabs, which
				// then reserve icon space and draw their own image, if they have a valid one.
				bool hasImage = _ImageList != null && tp.ImageIndex > -1 && tp.ImageIndex <= _ImageList.Images.Count - 1;
				if (hasImage)
				{
					usingimagelist = true;
				}

				SizeF textSize = e.Graphics.MeasureString(tp.TabText, _TabStyle.Font);

				if (usingimagelist)
				{
					// Tabs get an extra 25 px when images are in use (a 16 px icon drawn at left +
					// 3), otherwise 6 px of padding around the text.
					width = (int)textSize.Width + 25;
				}
				else
				{
					width = (int)textSize.Width + 6;
				}
				left_selected = left;

				if (!tp.IsSelected)
				{
					if (this.ColorTabPosition == ColorTabPosition.Top)
					{
						r = new Rectangle(left, top, width, _TabHeight - 1);
					}
					else
					{
						r = new Rectangle(left, top + 1, width, _TabHeight - 1);
					}

					if (_TabStyle.ShowGradient)
					{
						// Gradient fills start 1 px further left, so they overlap the previous
						// tab's last column.
						r.X -= 1;

						if (this._TabPosition == ColorTabPosition.Top)
						{
							Gradient.FillRectangle(e.Graphics, r, _TabStyle.GradientStartColor, _TabStyle.GradientEndColor, 0);
						}
						else
						{
							Gradient.FillRectangle(e.Graphics, r, _TabStyle.GradientEndColor, _TabStyle.GradientStartColor, 0);
						}
					}
					else
					{
						e.Graphics.FillRectangle(new SolidBrush(_TabStyle.BackColor), r);
					}

					if (_TabStyle.ShowSeparator)
					{
						e.Graphics.FillRectangle(new SolidBrush(_TabStyle.SeparatorColor), left + width - 1, top + 3, 1, _TabHeight - 6);
					}

					if (usingimagelist)
					{
						if (hasImage)
							DrawImage(e.Graphics, new Rectangle(left + 3, top + 2, 16, 16), (Bitmap)_ImageList.Images[tp.ImageIndex], true);
						StringTools.DrawCenteredText(tp.TabText, new SolidBrush(_TabStyle.ForeColor), _TabStyle.Font, e.Graphics, new Rectangle(left + 6, top, width, _TabHeight - 2));
					}
					else
					{
						StringTools.DrawCenteredText(tp.TabText, new SolidBrush(_TabStyle.ForeColor), _TabStyle.Font, e.Graphics, new Rectangle(left, top, width, _TabHeight - 2));
					}
				}
				else
				{
					// The selected tab is drawn full height and 1 px to the left, without the 1 px
					// gap the other tabs leave next to the page area.
					r = new Rectangle(left - 1, top, width, _TabHeight);

					if (_TabStyle.ShowGradient)
					{
						if (_TabPosition == ColorTabPosition.Top)
						{
							Gradient.FillRectangle(e.Graphics, r, _TabStyle.GradientStartColorSelected, _TabStyle.GradientEndColorSelected, 0);
						}
						else
						{
							Gradient.FillRectangle(e.Graphics, r, _TabStyle.GradientEndColorSelected, _TabStyle.GradientStartColorSelected, 0);
						}
					}
					else
					{
						e.Graphics.FillRectangle(new SolidBrush(_TabStyle.BackColorSelected), r);
					}

					// The left border of the selected tab moves 1 px left, except when the tab
					// starts exactly at x = 0.
					if (left != 0) // not first tab on liste
					{
						left_selected -= 1;
					}

					// Left, right and top edges of the selected tab, then the baseline to its left
					// and right; no baseline is drawn under the tab itself, so it joins the page
					// area.
					if (this.ColorTabPosition == ColorTabPosition.Top)
					{
						e.Graphics.FillRectangle(bb, left_selected, 0, 1, _TabHeight); // Selected Left
						e.Graphics.FillRectangle(bb, left + width - 1, 0, 1, _TabHeight); // Selected Right
						e.Graphics.FillRectangle(bb, left, 0, width, 1); // Selected Top
						e.Graphics.FillRectangle(bb, 0, _TabHeight - 1, left, 1); // Left Bottom
						e.Graphics.FillRectangle(bb, left + width, _TabHeight - 1, this.Width - (left + width), 1); // Right Bottom
					}
					else
					{
						e.Graphics.FillRectangle(bb, left_selected, top, 1, _TabHeight); // Selected Left
						e.Graphics.FillRectangle(bb, left + width - 1, top, 1, _TabHeight); // Selected Right
						e.Graphics.FillRectangle(bb, left, this.Height - 1, width, 1); // Selected Bottom
						e.Graphics.FillRectangle(bb, 0, top, left, 1); // Left Top
						e.Graphics.FillRectangle(bb, left + width, top, this.Width - (left + width), 1); // Right Top
					}

					if (usingimagelist)
					{
						if (hasImage)
							DrawImage(e.Graphics, new Rectangle(left + 3, top + 2, 16, 16), (Bitmap)_ImageList.Images[tp.ImageIndex], true);
						StringTools.DrawCenteredText(tp.TabText, new SolidBrush(_TabStyle.ForeColorSelected), _TabStyle.FontSelected, e.Graphics, new Rectangle(left + 6, top, width, _TabHeight - 2));
					}
					else
					{
						StringTools.DrawCenteredText(tp.TabText, new SolidBrush(_TabStyle.ForeColorSelected), _TabStyle.FontSelected, e.Graphics, new Rectangle(left, top, width, _TabHeight - 2));
					}
				}

				// The hit box uses the unshifted left and full _TabHeight, regardless of the 1 px
				// offsets used when filling.
				_BoundingBoxes.Add(new BoundingBox(tp, left, top, width, _TabHeight));

				left += width;
			}

			SolidBrush backBrush = new SolidBrush(_TabStyle.BackColor);
			// Negative when the tabs run past the right edge; the selector check at the end uses
			// this to detect overflow.
			int remainingwidth = this.Width - left;

			if (this.ColorTabPosition == ColorTabPosition.Top)
			{
				r = new Rectangle(left, top, remainingwidth, _TabHeight - 1);

				if (_TabStyle.ShowGradient)
				{
					r.X -= 1;
					Gradient.FillRectangle(e.Graphics, r, _TabStyle.GradientStartColor, _TabStyle.GradientEndColor, 0);
				}
				else
				{
					e.Graphics.FillRectangle(backBrush, r);
				}

				if (_TabStyle.ShowGradient)
				{
					// Fills the whole page area below the strip, using the selected tab's end
					// colour with gradients on, or BackColorSelected with them off.
					e.Graphics.FillRectangle(new SolidBrush(_TabStyle.GradientEndColorSelected), 0, _TabHeight, this.Width, this.Height - _TabHeight);
				}
				else
				{
					e.Graphics.FillRectangle(new SolidBrush(_TabStyle.BackColorSelected), 0, _TabHeight, this.Width, this.Height - _TabHeight);
				}

				e.Graphics.DrawLine(new Pen(Color.Black), 0, _TabHeight, 0, this.Bottom - 1);

				e.Graphics.DrawLine(new Pen(_TabStyle.BorderColor), 0, this.Bottom - 1, this.Right - 1, this.Bottom - 1);
				e.Graphics.DrawLine(new Pen(_TabStyle.BorderColor), this.Right - 1, this.Bottom - 1, this.Right - 1, _TabHeight);
			}
			else
			{
				if (_TabStyle.ShowGradient)
				{
					r = new Rectangle(left - 1, top + 1, remainingwidth, _TabHeight - 1);
				}
				else
				{
					r = new Rectangle(left, top + 1, remainingwidth, _TabHeight - 1);
				}

				if (_TabStyle.ShowGradient)
				{
					Gradient.FillRectangle(e.Graphics, r, _TabStyle.GradientEndColor, _TabStyle.GradientStartColor, 0);
				}
				else
				{
					e.Graphics.FillRectangle(backBrush, r);
				}

				if (_TabStyle.ShowGradient)
				{
					e.Graphics.FillRectangle(new SolidBrush(_TabStyle.GradientEndColorSelected), 0, 0, this.Width, this.Height - _TabHeight);
				}
				else
				{
					e.Graphics.FillRectangle(new SolidBrush(_TabStyle.BackColorSelected), 0, 0, this.Width, this.Height - _TabHeight);
				}

				e.Graphics.DrawLine(new Pen(Color.Black), 0, 0, 0, this.Bottom - _TabHeight);

				e.Graphics.DrawLine(new Pen(_TabStyle.BorderColor), 0, 0, this.Right - 1, 0);
				e.Graphics.DrawLine(new Pen(_TabStyle.BorderColor), this.Right - 1, 0, this.Right - 1, this.Bottom - _TabHeight);
			}

			// Drawn after the tabs so the button sits on top of them. It appears when set to
			// Always, or otherwise (unless set to Never) when the tabs overflow.
			if (_ShowTabSelector != ShowTabSelector.Never)
			{
				if (_ShowTabSelector == ShowTabSelector.Always || remainingwidth < 0)
				{
					this.OnPaintTabSelector(e.Graphics, top);
				}
			}
		}

		/// <summary>
		/// Left empty: OnPaint fills the strip and page area itself.
		/// </summary>
		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
		{
		}

		/// <summary>
		/// Page bounds depend on the control's size, so the pages are laid out again before the
		/// repaint.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			this.ShowTabs();
			this.Invalidate();
		}

		#endregion Protected Methods

		#region Properties

		public ColorTabPageCollection ColorTabPages
		{
			get
			{
				return _ColorTabPages;
			}
		}

		public ColorTabPosition ColorTabPosition
		{
			get
			{
				return _TabPosition;
			}
			set
			{
				// Page bounds depend on which edge holds the strip, so the pages are laid out
				// again before the full repaint.
				_TabPosition = value;
				this.ShowTabs();
				this.Invalidate();
			}
		}

		public ColorTabStyle ColorTabStyle
		{
			get
			{
				return _TabStyle;
			}
			set
			{
				// Only the strip is repainted; the page area keeps its old colours until the next
				// full paint.
				_TabStyle = value;
				this.InvalidateTabs();
			}
		}

		public System.Windows.Forms.ImageList ImageList
		{
			get
			{
				return _ImageList;
			}
			set
			{
				// Does not repaint; the new images show on the next paint.
				_ImageList = value;
			}
		}

		public int SelectedIndex
		{
			get
			{
				return _SelectedIndex;
			}
			// Nothing happens if the value is unchanged. Otherwise the pages are laid out before
			// SelectedTabChanged is raised, so handlers see the new page sized. There is no range
			// check: an out-of-range value leaves every page at zero width and makes SelectedTab
			// null.
			set
			{
				if (_SelectedIndex != value)
				{
					_SelectedIndex = value;
					this.ShowTabs();
					this.OnSelectedTabChanged(EventArgs.Empty);
					this.InvalidateTabs();
					this.ScrollIntoView();
				}
			}
		}

		public ColorTabPage SelectedTab
		{
			get
			{
				try
				{
					// Any failure (an index of -1 or out of range, or a child that is not a
					// ColorTabPage) yields null.
					return (ColorTabPage)this.Controls[_SelectedIndex];
				}
				catch
				{
					return null;
				}
			}
			set
			{
				SelectTab(value);
			}
		}

		public ShowTabSelector ShowTabSelector
		{
			get
			{
				return _ShowTabSelector;
			}
			set
			{
				// Changing this relays out the pages and repaints the whole control.
				_ShowTabSelector = value;
				this.ShowTabs();
				this.Invalidate();
			}
		}

		#endregion Properties
	}
}
