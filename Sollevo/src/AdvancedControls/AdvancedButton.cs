namespace AdvancedControls
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Drawing.Imaging;
 
	/// <summary>
	/// Specifies a shape for a button.
	/// </summary>
	public enum ButtonShape{
		Rectangle,
		Ellipse,
	}

	/// <summary>
	/// User controlled button control with customizable colors and custom OnPaint event
	/// </summary>
	public class AdvancedButton : System.Windows.Forms.Control
	{
		private Color m_BackColor;
		private Color m_BackDownColor;
		private Color m_ForeColor;
		private Color m_ForeDownColor;
		private State m_State;
		private Bitmap m_Icon;
		private Bitmap m_ImageUp;
		private Bitmap m_ImageDown;
		private bool m_TransparentIcon;
		private bool m_TransparentImage;
		private bool m_ShowGradient;
		private Direction m_GradientDirection;
		private ButtonShape m_ButtonShape;
		private ButtonAlign m_ButtonAlign;
		private bool m_ImageShift;
		private bool m_TextShift;
		private int m_ImageLeftMargin;
		private int m_TextGraphicSpace;
		private string m_name;
		private System.Drawing.SizeF m_TextSize;
		private SolidBrush m_brush;
		private SolidBrush m_textBrush;
		private Pen m_pen;

		/// <summary>
		/// Initializes a new instance of the AdvancedButton class.
		/// </summary>
		public AdvancedButton()
		{
			this.m_BackDownColor = Color.Black;
			this.m_ForeDownColor = Color.Gray;
			this.m_BackColor = Color.Gray;
			this.m_ForeColor = Color.Black;
			this.m_State = State.Up;
			this.m_ButtonShape = ButtonShape.Rectangle;
			this.m_ShowGradient = false;
			this.m_GradientDirection = Direction.Vertical;
			this.m_ButtonAlign = ButtonAlign.User;
			this.m_ImageLeftMargin = 3;
			this.m_TextGraphicSpace = 3;
			this.m_ImageShift = true;
			this.m_TextShift = true;
			this.m_TransparentIcon = true;
			this.m_TransparentImage = true;
		}

		#region Properties 

		/// <summary>
		/// Gets or sets the background color for this control.
		/// </summary>
		[Description("The background color"), Category("Appearance")]
		public override Color BackColor
		{
			get{return this.m_BackColor;}
			set 
			{
				this.m_BackColor = value;
				// The value is also passed to the base control so code that reads the base
				// property sees the same colour.
				base.BackColor = value;
				this.Invalidate();
			}
		}

		
		/// <summary>
		/// Gets or sets the color displayed when the button is being pressed.
		/// </summary>
		[Description("When the button is being pressed back color"), Category("Appearance")]		 
		public Color BackDownColor
		{
			get {return this.m_BackDownColor;}
			set 
			{
				this.m_BackDownColor = value;
				this.Invalidate();
			}
		}

		
		/// <summary>
		/// Gets or sets the shape of the button.
		/// </summary>
		[Description("Shape of the button"), Category("Appearance")]		 
		public ButtonShape ButtonShape
		{
			get {return this.m_ButtonShape;}
			set 
			{
				this.m_ButtonShape = value;
				this.Invalidate();
			}
		}


		/// <summary>
		/// Gets or sets the gradient direction of the button.
		/// </summary>
		[Description("Gradient direction of the button"), Category("Appearance")]		 
		public Direction GradientDirection
		{
			get {return this.m_GradientDirection;}
			set 
			{
				this.m_GradientDirection = value;
				this.Invalidate();
			}
		}

		
		/// <summary>
		/// Gets or sets the icon that represents the button
		/// </summary>
		[Description("Button Icon"), Category("Appearance")]		 
		public Bitmap Icon
		{
			get {return this.m_Icon;}
			set 
			{
				this.m_Icon = value;
				this.Invalidate();
			}
		}
		
		
		/// <summary>
		/// Gets or sets the left margin of the icon
		/// </summary>
		[Description("Icon Left Margin"), Category("Appearance")]		 
		public int IconMargin
		{
			get {return this.m_ImageLeftMargin;}
			set 
			{
				this.m_ImageLeftMargin = value;
				this.Invalidate();
			}
		}


		/// <summary>
		/// Gets or sets whether to draw a gradient on this button.
		/// </summary>
		[Description("Draw Gradient on Button"), Category("Appearance")]
		public bool DrawGradient
		{
			get {return this.m_ShowGradient;}
			set 
			{
				this.m_ShowGradient = value;
				this.Invalidate();
			}
		}


		/// <summary>
		/// Gets or sets the foreground color of the control.
		/// </summary>
		[Description("Foreground color of the button"), Category("Appearance")]		 
		public override Color ForeColor
		{
			get {return this.m_ForeColor;}
			set 
			{
				this.m_ForeColor = value;
				base.ForeColor = value;
				this.Invalidate();
			}
		}

		
		/// <summary>
		/// Gets or sets the foreground color of the control when pressed.
		/// </summary>
		[Description("When the button is being pressed foreground color"), Category("Appearance")]		 
		public Color ForeDownColor
		{
			get {return this.m_ForeDownColor;}
			set 
			{
				this.m_ForeDownColor = value;
				this.Invalidate();
			}
		}

		
		/// <summary>
		/// Gets or sets the shift of the icon when the button is being pressed.
		/// </summary>
		[Description("Icon position shift by 1 pixel when pressed"), Category("Appearance")]		 
		public bool IconShift
		{
			get {return this.m_ImageShift;}
			set 
			{
				this.m_ImageShift = value;
				this.Invalidate();
			}
		}


		/// <summary>
		/// Gets or sets the space between the icon and the label
		/// </summary>
		[Description("Space bewtween the icon and text"), Category("Appearance")]		 
		public int IconTextSpace
		{
			get {return this.m_TextGraphicSpace;}
			set 
			{
				this.m_TextGraphicSpace = value;
				this.Invalidate();
			}
		}
		
		
		/// <summary>
		/// Gets or sets the Down state image displayed by the button.
		/// </summary>
		[Description("Down Image"), Category("Appearance")]		 
		public Bitmap ImageDown
		{
			get {return this.m_ImageDown;}
			set 
			{
				this.m_ImageDown = value;
				this.Invalidate();
			}
		}


		/// <summary>
		/// Gets or sets the Up state image displayed by the button.
		/// </summary>
		[Description("Up Image"), Category("Appearance")]		 
		public Bitmap ImageUp
		{
			get {return this.m_ImageUp;}
			set 
			{
				this.m_ImageUp = value;
				this.Invalidate();
			}
		}


		/// <summary>
		/// Gets or sets the text that represents the button label.
		/// </summary>
		[Description("Text that represents the button label"), Category("Appearance")]		 
		public override string Text
		{
			get {return base.Text;}
			set 
			{
				base.Text = value;
				this.Invalidate();
			}
		}
		
		/// <summary>
		/// Gets or sets the shift of the text when the button is being pressed.
		/// </summary>
		[Description("Text position shift by one pixelwhen pressed"), Category("Appearance")]
		public bool TextShift
		{
			get {return this.m_TextShift;}
			set 
			{
				this.m_TextShift = value;
				this.Invalidate();
			}
		}


		/// <summary>
		/// Gets or sets the transparency of the icon (transparent near the edges)
		/// </summary>
		[Description("makes the icon transparent near the edges"), Category("Appearance")]		 
		public bool TransparentIcon
		{
			get {return this.m_TransparentIcon;}
			set 
			{
				this.m_TransparentIcon = value;
				this.Invalidate();
			}
		}


		/// <summary>
		/// Gets or sets the transparency of the images (transparent near the edges)
		/// </summary>
		[Description("makes the image transparent near the edges"), Category("Appearance")]		 
		public bool TransparentImage
		{
			get {return this.m_TransparentImage;}
			set 
			{
				this.m_TransparentImage = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the button icon and text align
		/// </summary>
		[Description("Button icon and text align"), Category("Appearance")]		 
		public ButtonAlign Align
		{
			get {return this.m_ButtonAlign;}
			set 
			{
				this.m_ButtonAlign = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the name of the button.
		/// </summary>
		[Description("Name of the button"), Category("Appearance")]		 
		public string Name
		{
			get{return this.m_name;}
			// Control.Name gets it too, so the button is found by name in its container.
			set { m_name = value; base.Name = value; }
		}

		#endregion
 
 
		/// <summary>
		/// This picks the brush and pen for the current state. It must run before any drawing that
		/// uses m_brush, m_textBrush or m_pen, because those fields keep whatever the last call
		/// set.
		/// </summary>
		private void CollectColors(){
			// The last call's brushes and pen are released before new ones are made.
			if( this.m_pen != null ){
				this.m_brush.Dispose();
				this.m_textBrush.Dispose();
				this.m_pen.Dispose();
			}
			if( m_State == State.Up ){
				this.m_brush = new SolidBrush( m_BackColor ); 
				this.m_textBrush = new SolidBrush( m_ForeColor ); 
				this.m_pen = new Pen( m_ForeColor );
			} else {
				this.m_brush = new SolidBrush( m_BackDownColor ); 
				this.m_textBrush = new SolidBrush( m_ForeDownColor ); 
				this.m_pen = new Pen( m_ForeDownColor );
			}
		}
 
		/// <summary>
		/// Releases the unmanaged resources used by the Control and its child controls and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}


		/// <summary>
		/// Draws control on the given graphics object
		/// </summary>
		private void DrawButton(Graphics g){
			// Image mode depends only on ImageUp. An ImageDown with no ImageUp is never shown.
			if(this.m_ImageUp != null)
			{
				this.DrawImageButton(g);
			}
			else
			{
				this.DrawColorButton(g);
			}
		}


		private void DrawColorButton(Graphics g){
			this.CollectColors();
			switch(m_ButtonShape)
			{
				case ButtonShape.Rectangle:
					if(!m_ShowGradient)
					{
						g.FillRectangle(this.m_brush, 0, 0, this.Width, this.Height);
					}
					else
					{
						// The gradient always runs from BackDownColor to BackColor, whatever the
						// pressed state. The border is then drawn over it.
						Gradient.Draw(g, this, m_BackDownColor, this.BackColor, m_GradientDirection, m_ButtonShape);
					}
					// The border is drawn one pixel smaller so its right and bottom edges fall
					// inside the client area.
					g.DrawRectangle(this.m_pen , 0, 0, this.Width - 1, this.Height - 1);
					break;
				case ButtonShape.Ellipse:
					if(!m_ShowGradient)
					{
						g.FillEllipse(this.m_brush, 0, 0, this.Width - 1 , this.Height - 1);
					}
					else
					{
						Gradient.Draw(g, this, m_BackDownColor, this.BackColor, m_GradientDirection, m_ButtonShape);
					}			
					g.DrawEllipse(this.m_pen , 0, 0, this.Width - 1, this.Height - 1);
					break;
			}
			// The label must be drawn before the icon. DrawStringToButton measures the text into
			// m_TextSize, and the Center and Right icon positions read that width. Swapping the
			// two calls would place the icon using the previous paint's text size.
			this.DrawStringToButton(g);
			this.DrawIconToButton(g);
		}


		private void DrawIconToButton(Graphics g)
		{
			if(this.m_Icon != null)
			{
				ImageAttributes imgAttrib = new ImageAttributes();
				if(this.m_TransparentIcon)
				{
					// The colour of the top-left pixel becomes transparent wherever it appears in
					// the icon.
					imgAttrib.SetColorKey(m_Icon.GetPixel(0,0), m_Icon.GetPixel(0,0));
				}
				Rectangle source = new Rectangle(0,0, m_Icon.Width, m_Icon.Height);
				Rectangle dest = new Rectangle();
				switch(this.m_ButtonAlign)
				{
					case ButtonAlign.User:
						// Only User alignment uses IconMargin. Left, Center and Right use fixed
						// offsets of 5 and 3 px.
						dest = new Rectangle(m_ImageLeftMargin, (this.Height - m_Icon.Height)/2, m_Icon.Width, m_Icon.Height);
						break;
					case ButtonAlign.Left:
						dest = new Rectangle(5, (this.Height - m_Icon.Height)/2, m_Icon.Width, m_Icon.Height);
						break;
					case ButtonAlign.Center:
						// The icon and the text are centred as one block with a fixed 3 px gap,
						// and IconTextSpace is not used. For example, width 100, icon 16 and text
						// 40 give icon x = (int)(41/2) = 20. The text then starts at
						// (100+16+3-40)/2 = 39.5, which is just past the icon's right edge at 36
						// plus the 3 px gap.
						dest = new Rectangle((int)((this.Width - m_Icon.Width - 3 - m_TextSize.Width)/2), (this.Height - m_Icon.Height)/2, m_Icon.Width, m_Icon.Height);
						break;
					case ButtonAlign.Right:
						// The icon sits 3 px left of the text, which keeps a 5 px right margin.
						// For example, width 100, icon 16 and text 40 give x = 100 - 64 = 36.
						dest = new Rectangle(this.Width - (int)(m_Icon.Width + 3 + m_TextSize.Width  + 5), (this.Height - m_Icon.Height)/2, m_Icon.Width, m_Icon.Height);
						break;
				}
				if(m_State == State.Down && m_ImageShift )
				{
					// When pressed, the icon moves one pixel right and down, to match the text
					// shift.
					dest.Offset(1,1);
				}
				try
				{
					g.DrawImage(m_Icon, dest, 0, 0, m_Icon.Width, m_Icon.Height, GraphicsUnit.Pixel, imgAttrib);
				}
				catch(Exception)
				{
					g.DrawImage(m_Icon, dest, source, GraphicsUnit.Pixel);
				}
				imgAttrib.Dispose();

			}
		}

		
		private void DrawImageButton(Graphics g)
		{
			this.CollectColors();
			ImageAttributes imgAttrib = new ImageAttributes();
			if(this.m_State == State.Up)
			{
				if(this.m_TransparentImage)
				{
					imgAttrib.SetColorKey(m_ImageUp.GetPixel(0,0), m_ImageUp.GetPixel(0,0));
				}
				// The image is stretched to the full control size, whatever its own dimensions
				// are.
				g.DrawImage(m_ImageUp, new Rectangle(0,0, this.Width, this.Height), 
					0, 0, this.m_ImageUp.Width, m_ImageUp.Height, 
					GraphicsUnit.Pixel, imgAttrib);
			}
			else
			{
				if(this.m_ImageDown != null)
				{
					if(this.m_TransparentImage)
					{
						imgAttrib.SetColorKey(m_ImageDown.GetPixel(0,0), m_ImageDown.GetPixel(0,0));
					}
					g.DrawImage(this.m_ImageDown, new Rectangle(0,0, this.Width, this.Height), 
						0, 0, this.m_ImageDown.Width, this.m_ImageDown.Height, 
						GraphicsUnit.Pixel, imgAttrib);
				}
				else
				{
					// If there is no down image, pressing fills the whole control with
					// BackDownColor.
					g.Clear(this.m_BackDownColor);
				}
			}
			imgAttrib.Dispose();
			// The label goes before the icon for the same reason as in DrawColorButton: the icon's
			// Center and Right positions need m_TextSize from this pass.
			this.DrawStringToButton(g);
			this.DrawIconToButton(g);
		}


		private void DrawStringToButton(Graphics g)
		{
			float left =0;
			float top  =0;
			m_TextSize = g.MeasureString(this.Text, this.Font);
			switch(this.m_ButtonAlign)
			{
				case ButtonAlign.User:
					if(this.m_Icon != null)
					{
						left = m_Icon.Width + m_ImageLeftMargin + m_TextGraphicSpace;
					}
					else
					{
						// With no icon, User alignment centres the text horizontally.
						left =(this.Width - m_TextSize.Width) /2;	
					}
					break;
				case ButtonAlign.Left:
					if(this.m_Icon != null)
					{
						left = 5 + m_Icon.Width + 3;
					}
					else
					{
						left = 5;	
					}
					break;
				case ButtonAlign.Center:
					if(this.m_Icon != null)
					{
						left = (this.Width + m_Icon.Width + 3 - m_TextSize.Width) /2;
					}
					else
					{
						left = (this.Width - m_TextSize.Width) /2;	
					}
					break;
				case ButtonAlign.Right:
					if(this.m_Icon != null)
					{
						left = this.Width - (m_TextSize.Width + 5);
					}
					else
					{
						left = this.Width - (m_TextSize.Width + 5);	
					}
					break;
			}
			// Text is centred vertically only when it is shorter than the control. Otherwise it
			// starts at the top.
			if(m_TextSize.Height < this.Height)
			{
				top = (this.Height - m_TextSize.Height)/2;
			}
			if( m_TextShift && this.m_State == State.Down )
			{
				left++;
				top++;
			}
			g.DrawString(Text,Font,this.m_textBrush, left, top);
		}
 
		/// <summary>
		/// Change the state of the control when mouse is down
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// The pressed look is drawn at once on a new Graphics instead of waiting for an
			// Invalidate-driven paint.
			this.m_State = State.Down;
			Graphics g = this.CreateGraphics();
			this.DrawButton(g);
			g.Dispose();
		}

		/// <summary>
		/// Change the state of the control when mouse is up
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// Any exception while redrawing on release is swallowed.
			try
			{
				this.m_State = State.Up;
				Graphics g = this.CreateGraphics();
				this.DrawButton(g);
				g.Dispose();
			}
			catch(Exception)
			{
			}
		}
 
		/// <summary>
		/// Paint the control
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			// The control is cleared to the parent's colour so the area outside an ellipse matches
			// the parent; without a parent, to its own.
			g.Clear(this.Parent != null ? this.Parent.BackColor : this.BackColor);
			DrawButton(g);
		}


		/// <summary>
		/// Do not use the OnPaintBackground event
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			//do not use default method
		}

		
		/// <summary>
		/// Repaint the control if control's size is changed
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			this.Invalidate();
		}


		#region Subclasses

		/// <summary>
		/// Paints a stepwise colour blend across the control in strips, using rectangles or
		/// ellipses per strip.
		/// </summary>
		internal class Gradient{
			public Gradient(){}

			#region Functions

			internal static void Draw(Graphics g, Control c, Color start, Color end, Direction direction, ButtonShape shape)
			{
				// Vertical draws rows top to bottom, and Horizontal draws columns left to right. Any
				// shape but Rectangle keeps its strips inside the ellipse.
				if(shape != ButtonShape.Rectangle)
				{
					System.Drawing.Drawing2D.GraphicsPath ellipse = new System.Drawing.Drawing2D.GraphicsPath();
					ellipse.AddEllipse(0, 0, c.Width - 1, c.Height - 1);
					g.SetClip(ellipse);
					ellipse.Dispose();
				}
				if(direction == Direction.Vertical)
				{
					DrawVertical(g, c, start, end, shape);
				}
				else
				{
					DrawHorizontal(g, c, start, end, shape);
				}
				g.ResetClip();
			}


			private static void DrawHorizontal(Graphics g, Control c, Color start, Color end, ButtonShape shape)
			{
				int g_effect 			= c.Width;
				// This is Width/Width, so it is 1 for any positive width and the gradient is drawn
				// in one-pixel strips. A zero width divides by zero.
				int step_x				= c.Width/g_effect;
				float effect_r			= start.R;
				// This is the per-strip change of one channel. For example, width 100 with start R
				// 0 and end R 200 gives 2 per column, and column 99 gets 198.
				float effect_step_r		= (float)(end.R - start.R) / (float)g_effect;
				float effect_g			= start.G;
				float effect_step_g		= (float)(end.G - start.G) / (float)g_effect;
				float effect_b			= start.B;
				float effect_step_b		= (float)(end.B - start.B) / (float)g_effect;
				for(int i = 0; i < c.Width; i += step_x)
				{
					SolidBrush strip = new SolidBrush(Color.FromArgb( (int)effect_r, (int)effect_g, (int)effect_b ));
					if(shape == ButtonShape.Rectangle)
					{
						g.FillRectangle(strip, i, 0, step_x, c.Height);
					}
					else
					{
						g.FillEllipse(strip, i, 0, step_x, c.Height);
					}
					strip.Dispose();
					// A channel stops changing once it has reached the end value, so it does not
					// keep moving past it.
					if((effect_step_r > 0 && effect_r < end.R) || (effect_step_r < 0 && effect_r > end.R))
					{
						effect_r += effect_step_r;
					}
					if((effect_step_g > 0 && effect_g < end.G) || (effect_step_g < 0 && effect_g > end.G))
					{
						effect_g += effect_step_g;
					}
					if((effect_step_b > 0 && effect_b < end.B) || (effect_step_b < 0 && effect_b > end.B))
					{
						effect_b += effect_step_b;
					}
				}	
			}


			private static void DrawVertical(Graphics g, Control c, Color start, Color end, ButtonShape shape)
			{
				int g_effect 			= c.Height;
				// This is Height/Height, 1 for any positive height, so the gradient uses one-pixel
				// rows. A zero height divides by zero.
				int step_y				= c.Height/g_effect;
				float effect_r			= start.R;
				float effect_step_r		= (float)(end.R - start.R) / (float)g_effect;
				float effect_g			= start.G;
				float effect_step_g		= (float)(end.G - start.G) / (float)g_effect;
				float effect_b			= start.B;
				float effect_step_b		= (float)(end.B - start.B) / (float)g_effect;
				for(int i = 0; i < c.Height; i += step_y)
				{
					SolidBrush strip = new SolidBrush(Color.FromArgb( (int)effect_r, (int)effect_g, (int)effect_b ));
					if(shape == ButtonShape.Rectangle)
					{
						g.FillRectangle(strip, step_y, i, c.Width, step_y);
					}
					else
					{
						g.FillEllipse(strip, step_y, i, c.Width, step_y);
					}
					strip.Dispose();
					if((effect_step_r > 0 && effect_r < end.R) || (effect_step_r < 0 && effect_r > end.R))
					{
						effect_r += effect_step_r;
					}
					if((effect_step_g > 0 && effect_g < end.G) || (effect_step_g < 0 && effect_g > end.G))
					{
						effect_g += effect_step_g;
					}
					if((effect_step_b > 0 && effect_b < end.B) || (effect_step_b < 0 && effect_b > end.B))
					{
						effect_b += effect_step_b;
					}
				}	
			}
			#endregion
		}

		#endregion 
		#region Enumerators
		/// <summary>
		/// Up is the default. Every property setter invalidates the control, but the pressed state
		/// changes only through the mouse handlers.
		/// </summary>
		private enum State{
			Up,
			Down
		}
		#endregion

	}

}
