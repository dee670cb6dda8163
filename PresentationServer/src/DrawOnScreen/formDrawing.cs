/*
 * Shows a borderless, topmost, maximized overlay whose blue panel is made see-through by the
 * form's matching TransparencyKey, so strokes painted on it appear over the screen. AddDrawing
 * maps incoming points from a 320 by 240 input grid onto the primary screen. It stores them either
 * in an in-memory DataSet with one table per slide, or, when UseSql is set, in Point and Line
 * tables on SQL Server that ds mirrors for the current slide. StartPresentation must run first,
 * because it creates ds and, in SQL mode, dsTemp and the adapter. GoToSlide changes the slide that
 * panel1_Paint filters or indexes by, and ShowDrawing and HideDrawing toggle the IsHideDrawing
 * flag that painting checks.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;

using PresentationServer;
using office = Microsoft.Office.Core;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace DrawOnScreen
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	internal class formDrawing : System.Windows.Forms.Form
	{
		/// <summary>
		/// Created only by StartPresentation in SQL mode, with comm as its select command;
		/// ReadDataFromSlide fills ds through it.
		/// </summary>
		private SqlDataAdapter da;
		/// <summary>
		/// In SQL mode this holds tables Point, Line, Circle and Rectangle, which panel1_Paint
		/// reads by index 0 to 3. Otherwise it holds one table per slide, named "1" up to maxSlides
		/// and indexed by slide - 1.
		/// </summary>
		private DataSet ds;
		/// <summary>
		/// SQL mode only: rows added since the last flush, which UpdateData writes to the server as
		/// INSERTs.
		/// </summary>
		private DataSet dsTemp;
		private Pen pen;
		/// <summary>
		/// The start (xl, yl) and end (xr, yr) of the segment being added, in screen pixels, set by
		/// AddDrawing.
		/// </summary>
		private double xl;
		private double yl;
		private double xr;
		private double yr;
		private double xl2;
		private double yl2;
		private double xr2;
		private double yr2;
		private string cmdText = "";
		private Font font = new Font("Ariel", 12);
		private System.Windows.Forms.Panel panel1;
		private Brush brush = new SolidBrush(Color.Black);
		private SqlCommand comm;
		private SqlConnection conn;
		/// <summary>
		/// 1-based number of the slide being shown and drawn on.
		/// </summary>
		private int slide = 1;
		/// <summary>
		/// Screen pixels per input unit, set in the constructor as primary screen width / 320
		/// (vertical uses height / 240).
		/// </summary>
		private double horizontal;
		private double vertical;
		private double horizontalRes;
		/// <summary>
		/// Chooses the storage mode for the form's lifetime; only the constructor sets it.
		/// </summary>
		private bool UseSql = false;
		private SqlConnection sqlConnection1;
		private double verticalRes;
		
		private int xStart;
		private int yStart;
		private int xEnd;
		private int yEnd;
		
		/// <summary>
		/// When true, panel1_Paint draws nothing, not even the "Drawing on" label.
		/// </summary>
		internal bool IsHideDrawing = false;
		/// <summary>
		/// The number of per-slide tables that memory mode creates, and the upper bound checked by
		/// DeleteDrawingFromSlide.
		/// </summary>
		internal int maxSlides = 0;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		internal formDrawing(int maxSlides, bool IsDrawingOn, int currentSlide, bool UseSql)
		{
			//
			// Required for Windows Form Designer support
			//
			this.slide = currentSlide;
			this.maxSlides = maxSlides;
			this.IsHideDrawing = !IsDrawingOn;
			this.UseSql = UseSql;
			InitializeComponent();
			// This virtual-screen size is overwritten a few lines below by the primary screen
			// bounds, so only those later values stay.
			Size size = new Size(SystemInformation.VirtualScreen.Width + 10, SystemInformation.VirtualScreen.Height + 10);
			this.panel1.Size = size;
			this.Size = size;
			

			pen = new Pen(Color.Black, 3);
			pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
			pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			horizontalRes = Screen.PrimaryScreen.Bounds.Width;
			verticalRes = Screen.PrimaryScreen.Bounds.Height;
			// For a 1024 x 768 screen, horizontal = 1024 / 320 = 3.2 and vertical = 768 / 240 =
			// 3.2.
			horizontal = horizontalRes / 320;
			vertical = verticalRes / 240;
			this.Width = (int)horizontalRes;
			this.Height = (int)verticalRes;
			this.panel1.Width = (int)horizontalRes;
			this.panel1.Height = (int)verticalRes;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
		}

		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			base.OnPaintBackground (pevent);

		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.comm = new System.Data.SqlClient.SqlCommand();
			this.conn = new System.Data.SqlClient.SqlConnection();
			this.sqlConnection1 = new System.Data.SqlClient.SqlConnection();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.Blue;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(1013, 764);
			this.panel1.TabIndex = 0;
			this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
			// 
			// comm
			// 
			this.comm.Connection = this.conn;
			// 
			// conn
			// 
			this.conn.ConnectionString = "workstation id=\"ws01.example\";packet size=4096;integrated security=SSPI;initial catalog=Presentation;persist security info=False";
			// 
			// sqlConnection1
			// 
			this.sqlConnection1.ConnectionString = "workstation id=\"ws01.example\";packet size=4096;integrated security=SSPI;initial catalog=Presentation;persist security info=False";
			// 
			// formDrawing
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CausesValidation = false;
			this.ClientSize = new System.Drawing.Size(1036, 780);
			this.ControlBox = false;
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "formDrawing";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Form1";
			this.TopMost = true;
			this.TransparencyKey = System.Drawing.Color.Blue;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.formDrawing_Closing);
			this.Load += new System.EventHandler(this.formDrawing_Load);
			this.Leave += new System.EventHandler(this.formDrawing_Leave);
			this.ResumeLayout(false);

		}
		#endregion

		

		/// <summary>
		/// Repaints every stored stroke of the current slide. Any exception, such as a cast failing
		/// on an unexpected cell type, is logged and ends this repaint early.
		/// </summary>
		private void panel1_Paint(object sender, PaintEventArgs e)
		{
			
			try
			{
				if(!IsHideDrawing)
				{
					// The label sits at x 15, 50 pixels above the bottom of the primary screen.
					e.Graphics.DrawString("Drawing on", font, brush, 15, (float)verticalRes - 50, StringFormat.GenericDefault);
					if(UseSql)
					{
						// Tables 0 and 1 hold segments with columns slide, id, lx, ly, rx, ry and
						// color. Codes 1 to 4 in column 6 choose the pen colour, and any other
						// value keeps the colour left by the previous row.
						foreach(DataRow dr in ds.Tables[0].Rows)
						{
							if((int)dr[0] == this.slide)
							{
								switch((int)(dr[6]))
								{
									
									case 1:	
										pen.Color = Color.Black;
										break;
									case 2:	
										pen.Color = Color.Blue;
										break;
									case 3:
										pen.Color = Color.Red;
										break;
									case 4:	
										pen.Color = Color.Yellow;
										break;
								}
								e.Graphics.DrawLine(pen, (int)dr[2], (int)dr[3], (int)dr[4], (int)dr[5]);
							}
						
						}
						foreach(DataRow dr in ds.Tables[1].Rows)
						{
							if((int)dr[0] == this.slide)
							{
								switch((int)(dr[6]))
								{
									
									case 1:	
										pen.Color = Color.Black;
										break;
									case 2:	
										pen.Color = Color.Blue;
										break;
									case 3:
										pen.Color = Color.Red;
										break;
									case 4:	
										pen.Color = Color.Yellow;
										break;
								}
								e.Graphics.DrawLine(pen, (int)dr[2], (int)dr[3], (int)dr[4], (int)dr[5]);
							}
						}
						foreach(DataRow dr in ds.Tables[2].Rows)
						{
							if((int)dr[0] == this.slide)
							{
								switch((int)(dr[6]))
								{
									
									case 1:	
										pen.Color = Color.Black;
										break;
									case 2:	
										pen.Color = Color.Blue;
										break;
									case 3:
										pen.Color = Color.Red;
										break;
									case 4:	
										pen.Color = Color.Yellow;
										break;
								}
								// Here columns 2 to 5 are passed as the x, y, width and height of
								// the ellipse's bounding box, not as two end points.
								e.Graphics.DrawEllipse(pen, (int)dr[2], (int)dr[3], (int)dr[4], (int)dr[5]);
							}
						}
						foreach(DataRow dr in ds.Tables[3].Rows)
						{
							if((int)dr[0] == this.slide)
							{
								switch((int)(dr[6]))
								{
									
									case 1:	
										pen.Color = Color.Black;
										break;
									case 2:	
										pen.Color = Color.Blue;
										break;
									case 3:
										pen.Color = Color.Red;
										break;
									case 4:	
										pen.Color = Color.Yellow;
										break;
								}
								e.Graphics.DrawRectangle(pen, (int)dr[2], (int)dr[3], (int)dr[4], (int)dr[5]);
							}
						}
					}
					else
					{
						int i;
						// This guard skips painting when StartPresentation has not built ds yet or
						// when the slide has no table. Each row carries its own RGB in columns 6
						// to 8 and its pen width in column 9.
						if(ds != null && slide <= ds.Tables.Count)
						{
							for(i =0; i < ds.Tables[slide - 1].Rows.Count; i++)
							{
								pen.Color = Color.FromArgb((int) ds.Tables[slide - 1].Rows[i][6], (int) ds.Tables[slide - 1].Rows[i][7], (int) ds.Tables[slide - 1].Rows[i][8]);
								pen.Width = (int) ds.Tables[slide - 1].Rows[i][9];
								e.Graphics.DrawLine(pen, (int) ds.Tables[slide - 1].Rows[i][2], (int) ds.Tables[slide - 1].Rows[i][3], (int) ds.Tables[slide - 1].Rows[i][4], (int) ds.Tables[slide - 1].Rows[i][5]);
							}
						}
					}
				}
				
					
			}
			catch(Exception x)
			{
				mainForm.DumpException(x);
			} 
		}

		/// <summary>
		/// Takes focus back whenever the overlay loses it.
		/// </summary>
		private void formDrawing_Leave(object sender, EventArgs e)
		{
			this.Focus();
		}

		/// <summary>
		/// The order matters in SQL mode. Pending rows in dsTemp are flushed to the server before
		/// ReadDataFromSlide clears ds and reloads from it; otherwise strokes added since the last
		/// flush would not come back.
		/// </summary>
		internal void GoToSlide(int slide)
		{
			
			this.slide = slide;
			if(this.UseSql)
			{
				this.UpdateData();
				this.ReadDataFromSlide();
			}
			this.Refresh();
		}

		/// <summary>
		/// IsHideDrawing is cleared before the refreshes so that the panel paints the strokes.
		/// Exceptions are discarded.
		/// </summary>
		internal void ShowDrawing()
		{
			try
			{
				if(!this.Visible)
					this.Visible = true;
				this.IsHideDrawing = false;
				
				this.Show();
				
				this.Refresh();
				this.panel1.Refresh();
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// Hides the overlay and makes later paints draw nothing. Exceptions are discarded.
		/// </summary>
		internal void HideDrawing()
		{
			try
			{
				this.Visible = false;
				this.IsHideDrawing = true;
				this.Refresh();
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// Builds the storage for the chosen mode. It must run before AddDrawing, GoToSlide or
		/// painting, which all use ds.
		/// </summary>
		internal void StartPresentation()
		{
			if(this.UseSql)
			{
				
				try
				{
				
					cmdText = "SELECT CountSlide FROM Slide";
					
					comm.Connection = conn;
				
					
				
					// These tables start without columns. da.Fill in ReadDataFromSlide adds them
					// from the query results.
					ds = new DataSet();
					ds.Tables.Add("Point");
					ds.Tables.Add("Line");
					ds.Tables.Add("Circle");
					ds.Tables.Add("Rectangle");

					dsTemp = new DataSet();
					dsTemp.Tables.Add("Point");
					dsTemp.Tables.Add("Line");
					dsTemp.Tables.Add("Circle");
					dsTemp.Tables.Add("Rectangle");
									
					// The seven Int32 columns follow the value order of the INSERT built in
					// InsertRowIn.
					dsTemp.Tables["Point"].Columns.Add("slide", System.Type.GetType("System.Int32"));
					dsTemp.Tables["Point"].Columns.Add("id", System.Type.GetType("System.Int32"));
					dsTemp.Tables["Point"].Columns.Add("lx", System.Type.GetType("System.Int32"));
					dsTemp.Tables["Point"].Columns.Add("ly", System.Type.GetType("System.Int32"));
					dsTemp.Tables["Point"].Columns.Add("rx", System.Type.GetType("System.Int32"));
					dsTemp.Tables["Point"].Columns.Add("ry", System.Type.GetType("System.Int32"));
					dsTemp.Tables["Point"].Columns.Add("color", System.Type.GetType("System.Int32"));
					dsTemp.Tables["Line"].Columns.Add("slide", System.Type.GetType("System.Int32"));
					dsTemp.Tables["Line"].Columns.Add("id", System.Type.GetType("System.Int32"));
					dsTemp.Tables["Line"].Columns.Add("lx", System.Type.GetType("System.Int32"));
					dsTemp.Tables["Line"].Columns.Add("ly", System.Type.GetType("System.Int32"));
					dsTemp.Tables["Line"].Columns.Add("rx", System.Type.GetType("System.Int32"));
					dsTemp.Tables["Line"].Columns.Add("ry", System.Type.GetType("System.Int32"));
					dsTemp.Tables["Line"].Columns.Add("color", System.Type.GetType("System.Int32"));

					
					da = new SqlDataAdapter();
					da.SelectCommand = comm;
					// Loads the current slide's stored strokes straight away so that the first
					// repaint shows them.
					this.ReadDataFromSlide();
					this.Refresh();
					
				}
				catch(Exception x)
				{
					mainForm.DumpException(x);
				}
			}
			else
			{
				//если не рисуют данные нет надо создать ds
				try
				{
					
					// With maxSlides = 3 this builds tables "1", "2" and "3". Clone copies only
					// the columns, and a maxSlides of 0 or 1 still leaves table "1".
					ds = new DataSet();
					DataTable table = new DataTable(Convert.ToString(1));
					
					
						// panel1_Paint and AddDrawing use these columns by position: 0 slide, 1
						// ID, 2 to 5 points, 6 to 8 RGB, 9 pen size.
						table.Columns.Add("Slide",Type.GetType("System.Int32"));
					table.Columns.Add("ID",Type.GetType("System.Int32"));
					
					table.Columns.Add("StartPointX",Type.GetType("System.Int32"));
					table.Columns.Add("StartPointY",Type.GetType("System.Int32"));
					table.Columns.Add("EndPointX",Type.GetType("System.Int32"));
					table.Columns.Add("EndPointY",Type.GetType("System.Int32"));
					
					table.Columns.Add("ColorR",Type.GetType("System.Int32"));
					table.Columns.Add("ColorG",Type.GetType("System.Int32"));
					table.Columns.Add("ColorB",Type.GetType("System.Int32"));
					table.Columns.Add("sizePen",Type.GetType("System.Int32"));
					
					
					ds.Tables.Add(table);

					for(int i =1; i < this.maxSlides; i++)
					{
						DataTable newTable = table.Clone();
						newTable.TableName = (i + 1).ToString();
						ds.Tables.Add(newTable);
					}
				}
				catch(Exception x)
				{
					mainForm.DumpException(x);
				}
			}
		}
	
		/// <summary>
		/// Sends each pending Point and Line row in dsTemp to the server, one INSERT and one open
		/// and close of the connection per row. Then it empties the Point tables of ds and dsTemp.
		/// </summary>
		private void UpdateData()
		{
			try
			{
				foreach(DataRow row in this.dsTemp.Tables["Point"].Rows)
				{
					this.InsertRowIn("Point", (int)row[0], (int)row[1], (int)row[2],(int)row[3], (int)row[4], (int)row[5], (int)row[6]);
				}
				foreach(DataRow row in this.dsTemp.Tables["Line"].Rows)
				{
					this.InsertRowIn("Line", (int) row[0], (int)row[1], (int)row[2], (int)row[3], (int)row[4], (int)row[5], (int)row[6]);
				}
				this.ds.Tables["Point"].Clear();
				this.dsTemp.Tables["Point"].Clear();
				
			}
			catch(Exception x)
			{
				mainForm.DumpException(x);
			}
		}

		/// <summary>
		/// ds.Clear empties the rows of all four tables but keeps their columns. The Point and Line
		/// rows of the current slide are then loaded into tables 0 and 1 over one open connection,
		/// which the catch also closes.
		/// </summary>
		private void ReadDataFromSlide()
		{
			try
			{
				this.ds.Clear();
				cmdText = "SELECT * FROM Point WHERE Slide = " + Convert.ToString(this.slide);
				conn.Open();
				comm.CommandText = cmdText;
				da.Fill(ds.Tables["Point"]);
				comm.CommandText = "SELECT * FROM Line WHERE Slide = " + Convert.ToString(this.slide);
				da.Fill(ds.Tables["Line"]);
				conn.Close();
			}
			catch(Exception x)
			{
				mainForm.DumpException(x);
				conn.Close();
			}
		}

		/// <summary>
		/// Only the type "Pnts" is handled. Any other type adds nothing but still repaints.
		/// </summary>
		internal void AddDrawing(string type, mainForm.DrawData[] data)
		{
			
			try
			{
				
				switch(type)
				{
					case "Pnts":
							foreach (mainForm.DrawData d in data)
							{
								// The input's x drives screen y, and its y is mirrored into screen
								// x. For example, on a 1024 x 768 screen, xStart 100 and yStart 50
								// give yl = 320 and xl = 1024 - 160 = 864.
								yl = d.xStart * vertical;
								xl = horizontalRes - (d.yStart * horizontal);
								xr = horizontalRes - (d.yEnd * horizontal);
								yr = d.xEnd * vertical;
								// In memory mode the row goes to the current slide's table,
								// whatever d.slide holds.
								// The SQL tables have seven columns: the colour is one colorRGB value.
								if(this.UseSql)
								{
									// FromArgb with three components is fully opaque, so the
									// packed int carries alpha 255 in its top byte.
									int colorRGB = Color.FromArgb(d.colorRGB.R, d.colorRGB.G, d.colorRGB.B).ToArgb();
									// The dsTemp row is the one UpdateData later writes to the
									// server, so its coordinates are truncated to int to match its
									// columns.
									ds.Tables[0].Rows.Add(new object [] {d.slide, d.id_d, xl, yl, xr, yr, colorRGB});
									dsTemp.Tables[0].Rows.Add(new object [] {d.slide, d.id_d, ((int)(xl)), ((int)(yl)), ((int)(xr)), ((int)(yr)), colorRGB});
								}
								else
									ds.Tables[slide - 1].Rows.Add(new object [] {d.slide, d.id_d, xl, yl, xr, yr, d.colorRGB.R, d.colorRGB.G , d.colorRGB.B, d.sizePen});
							}
							break;
				}
			}
			catch(Exception x)
			{
				mainForm.DumpException(x);
			}
			this.Refresh();
			// The strokes are drawn by the panel, which Refresh of the form does not repaint at once.
			this.panel1.Refresh();


		}

		/// <summary>
		/// The INSERT lists no column names, so the server table's columns must be in this order:
		/// slide, id, start x and y, end x and y, colour.
		/// </summary>
		private void InsertRowIn(string table, int slide, int id_d, int xStart, int yStart, int xEnd , int yEnd, int colorRGB)
		{
			try
			{
				string cmd = "INSERT INTO " + table + " VALUES(" + (slide).ToString() + "," + (id_d ).ToString() + "," + (xStart ).ToString() + "," + (yStart ).ToString() + "," + (xEnd ).ToString() + "," + (yEnd ).ToString() + "," + colorRGB.ToString() + ")";
				comm.CommandText = cmd;
				conn.Open();
				comm.ExecuteNonQuery();
				conn.Close();
			}
			catch(Exception x)
			{
				mainForm.DumpException(x);
				conn.Close();
			}

		}

		/// <summary>
		/// In SQL mode this deletes every Point and Line row on the server for all slides.
		/// Otherwise it empties every slide table. It returns false after logging an error, and
		/// true otherwise.
		/// </summary>
		internal bool DeleteAllFromDataServer()
		{
			try
			{
				if(UseSql)
				{
					comm.CommandText = "DELETE FROM Point ";
					conn.Open();
					comm.ExecuteNonQuery();
					comm.CommandText = "Delete FROM Line";
					comm.ExecuteNonQuery();
					conn.Close();
				}
				else
				{
					for(int i=0; i< this.ds.Tables.Count; i++)
					{
						this.ds.Tables[i].Rows.Clear();
					}
				}
			}
			catch(Exception x)
			{
				mainForm.DumpException(x);
				if(UseSql)
					conn.Close();
				return false;
			}
			this.Refresh();
			return true;
		}

		/// <summary>
		/// Deletes the row with this ID from the named server table in either mode. ds keeps its
		/// copy until ReadDataFromSlide reloads.
		/// </summary>
		internal void DeleteFromDrawing(string table, int id)
		{
			try
			{
				comm.CommandText = "DELETE FROM " + table + " WHERE ID=" + id.ToString();
				conn.Open();
				comm.ExecuteNonQuery();
				
				conn.Close();
				
			}
			catch(Exception x)
			{
				mainForm.DumpException(x);
				conn.Close();
			}
			this.Refresh();
		}

		/// <summary>
		/// Empties one slide's in-memory table, with the slide number 1-based. Numbers outside 1 to
		/// maxSlides are ignored, and no repaint follows.
		/// </summary>
		internal void DeleteDrawingFromSlide(int slide)
		{
			try
			{
				if(slide > this.maxSlides || slide < 1)
					return;
				this.ds.Tables[slide - 1].Clear();
			}
			catch(Exception x)
			{
				mainForm.DumpException(x);
			}
		}

		/// <summary>
		/// Empties every table of ds in either mode without touching the server or repainting.
		/// Before StartPresentation it does nothing.
		/// </summary>
		internal void DeleteAllDrawings()
		{
			try
			{
				if(ds != null)
				{
					for(int i= 0; i < ds.Tables.Count; i++)
					{
						ds.Tables[i].Clear();
					}
				}
			}
			catch(Exception x)
			{
				mainForm.DumpException(x);
			}
			
		}

		/// <summary>
		/// In SQL mode this wipes the server tables and then releases ds, the connection and the
		/// adapter. In memory mode it does nothing.
		/// </summary>
		private void formDrawing_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				if(this.UseSql)
				{
					DeleteAllFromDataServer();
					ds.Dispose();
					conn.Close();
					da.Dispose();
				}
			}
			catch(Exception x)
			{
				mainForm.DumpException(x);
			}
		}

		private void formDrawing_Load(object sender, System.EventArgs e)
		{
			// The overlay starts hidden until ShowDrawing makes it visible. Hiding ends the modal
			// loop of StartDrawingForm on .NET; Mono needs the DialogResult for that.
			this.Visible = false;
			this.DialogResult = DialogResult.Cancel;
		}

		
		
	}
}
