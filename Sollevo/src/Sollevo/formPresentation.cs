/*
 * Shows slide-image presentations full screen, keeping up to six loaded at once with one on
 * screen, and lets the user move between slides, follow link regions, step through animations and
 * draw freehand strokes over a slide. Other code queues messages through SendMessage, and a
 * dedicated thread takes them from StaticMsgQueue and dispatches them to the handlers listed in
 * the event table. Those handlers load a presentation's XML data and JPG frames into its Context
 * and use Invoke to show, hide or repaint the window. Keyboard, mouse and context-menu input goes
 * through ProcessFunctionality, which updates the chosen Context and reports each change to the
 * Controlling object unless that presentation is offline. Paint draws the current Context's slide
 * bitmap, link rectangles, animation images and the stroke rows stored for that slide.
 */
namespace Sollevo
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.Threading;
	using System.Data;
	using System.Windows.Forms;
	using System.IO;
	
	/// <summary>
	/// Each Context holds one presentation's slide paths, XML data, stroke tables and position.
	/// currentContext is the one painted and receiving input, and both input handlers and message
	/// handlers reassign it.
	/// </summary>
	public class formPresentation : System.Windows.Forms.Form, MessageProcessor
	{
		#region Declarations
		#region Properites
		internal Controlling control;
		/// <summary>
		/// True between a mouse press and release in draw mode; Paint then redraws only the newest
		/// stroke segment instead of every stored one.
		/// </summary>
		private bool IsDown =  false;
		private int region = 1;
		private bool IsSlideChange = false;
		#region Drawing
		/// <summary>
		/// Bounding box of the last stroke segment, kept for the partial Invalidate in MouseMove.
		/// </summary>
		private int width;
		private int height;
		private int UpperLeftX;
		private int UpperLeftY;
		/// <summary>
		/// Slide number padded to two digits on a Line release, e.g. slide 7 gives "07" and slide
		/// 12 gives "12".
		/// </summary>
		private string slides;
		#region Drawing Type
		private string lx;
		private string ly;
		private string rx;
		private string ry;
		/// <summary>
		/// One picker instance is reused for every Color request, so it keeps its last choice
		/// between dialogs.
		/// </summary>
		private DrawTypePicker formTypePicker = new DrawTypePicker();
		#endregion Drawing Type
		#endregion Drawing
		/// <summary>
		/// Indexed by server ID 0 to 5, and the loops in this class assume exactly six entries.
		/// </summary>
		internal Context[] contexts = new Context[6];
		/// <summary>
		/// Queue read by PresentationThread; ClosePresentation also posts to it so the close runs
		/// on the message thread.
		/// </summary>
		internal StaticMsgQueue q;
		internal Context currentContext;

		#region Mouse pointer region in facilitators
		/// <summary>
		/// Endpoints of the last segment recorded, so a mouse event that repeats the same segment
		/// adds no row and sends no point.
		/// </summary>
		internal int curLeftX = 0;
		internal int curLeftY = 0;
		internal int curRightX = 0;
		internal int curRightY = 0;
		#endregion
		/// <summary>
		/// Set when the user confirms stopping a presentation.
		/// </summary>
		internal bool StopThread = false;
		/// <summary>
		/// Shared across all instances: ptml is the start of the segment being drawn and moves to
		/// its end after each segment, ptme is the segment end and ptmr the point of mouse release.
		/// </summary>
		public static Point ptml = new Point();
		public static Point ptmr = new Point();
		public static Point ptme = new Point();
		/// <summary>
		/// Starts as the form's own slide-change handler; SlideChange adds or removes further
		/// handlers, and calling it runs them all.
		/// </summary>
		private OnSlideChange slideChange;
		/// <summary>
		/// Its color is reset from each stroke row during a full repaint, so a partial repaint
		/// draws with the color of the last row painted.
		/// </summary>
		internal Pen pen;
		internal Pen penRect;
		internal Thread presentationThread;
		// Delegate functions
		private EventHandler startPresentationDelegate;
		/// <summary>
		/// Built once in the constructor and passed to Invoke, so message handlers do window work
		/// on the window's thread.
		/// </summary>
		private EventHandler appCloseDelegate;
		private EventHandler stopPresentationDelegate;
		private EventHandler changePresentationDelegate;
		private EventHandler BuildServerMenuDelegate;
		// Context menus:
		private System.Windows.Forms.MenuItem menuSwitchPresentations;
		private System.Windows.Forms.MenuItem menuStopPresentationMenu;
		private System.Windows.Forms.MenuItem menuDeleteDraw;
		private System.Windows.Forms.MenuItem menuChangeTypeDraw;
		private System.Windows.Forms.MenuItem menuChangePen;
		private System.Windows.Forms.MenuItem menuDeleteDrawAll;

		/// <summary>
		/// Assigned to the form as its context menu, and taken off while draw mode is on.
		/// </summary>
		private System.Windows.Forms.ContextMenu PresentationMenu;

		// Local options:
		private OptionsData options;

		// Messages used to send buffered drawings:
		private SendDrawing drawingMsg = null;

		#endregion
		#region Messages loop funcionality (MVC)
		/// <summary>
		/// Maps a message class to the handler for it; built by InitEventTable before the thread
		/// starts.
		/// </summary>
		private Hashtable mEventTable;
		private MessageBase msg = null;
		#endregion
		/// <summary>
		/// PresentationThread loops while this is 0; the AppClose handler sets it to 1.
		/// </summary>
		private int quit = 0;
		#endregion Declarations

		/// <summary>
		/// The synchronized accessors lock the form instance, so adding and removing handlers from
		/// several threads cannot lose an update.
		/// </summary>
		internal event OnSlideChange SlideChange
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				slideChange += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				slideChange -= value;
			}
		}
		
		#region Constructor
		/// <summary>
		/// Contexts, the queue and the event table are all created before StartThread, because the
		/// message thread's handlers index contexts and need the table from their first message.
		/// </summary>
		public formPresentation(Controlling control, OptionsData options)
		{
			this.control = control;
			this.options = options;
			startPresentationDelegate = new EventHandler(StartPresentationDelegate);
			stopPresentationDelegate = new EventHandler(StopPresentationDelegate);
			BuildServerMenuDelegate = new EventHandler(BuildServerMenuHandler);
			appCloseDelegate = new EventHandler(AppCloseDelegate);
			changePresentationDelegate = new EventHandler(ChangePresentation);
			InitializeComponent();
			pen = new Pen(Color.Black);
			penRect = new Pen(Color.Black);
			slideChange = new OnSlideChange(this.formPresentation_SlideChange);
			this.Paint += 
				new PaintEventHandler(formPresentation_Paint);
			#region Switching server funcionality
			// Every slot gets a Context up front, so handlers can index any server ID from 0 to 5
			// without a null check.
			for (int i = 0; i < contexts.Length; i++)
			{
				contexts[i] = new Context(i, "", "");
			}
			currentContext = contexts[0];
			#endregion
			#region Messages loop funcionality
			// Must exist before StartThread, since the thread begins reading it at once.
			q = new StaticMsgQueue();
			InitEventTable();
			StartThread();
			#endregion
		}
		#endregion Constructor
		
		#region Messages loop funcionality
		private void StartThread()
		{
			// A foreground thread by default, so it keeps the process running until an AppClose
			// message sets quit.
			presentationThread = new Thread(new ThreadStart(PresentationThread));
			presentationThread.Start();
		}

		/// <summary>
		/// Entry point for other code; the message is handled later on the message thread, not
		/// during this call.
		/// </summary>
		public void SendMessage(MessageBase msg)
		{
			q.SendMessage(msg);
		}
		
		/// <summary>
		/// Handles one message per pass; a null from ReceiveMessage is skipped and the loop asks
		/// again.
		/// </summary>
		private void PresentationThread()
		{
			while (quit == 0)
			{
				MessageBase msg = q.ReceiveMessage();
				if (msg != null)
				{
					MessageBase.DispatchMessage(msg, this);
					// The slot goes back to the pool right after dispatch, so a handler should not
					// hold the message once it returns.
					StaticMsgQueue.ReleaseMsgSlot(msg);
				}
			}
		}
		#endregion

		#region MVC delegates
		private void AppCloseDelegate(Object sender, EventArgs args)
		{
			this.Close();
		}
		#region Switching Server delegates
		/// <summary>
		/// Rebuilds the switch submenu from scratch with one item per ready presentation, numbering
		/// viewers and online tabs separately; e.g. if contexts 0 and 2 are ready, tab 0 a viewer
		/// and tab 2 online, the items are "Viewer 1" and "Online 1".
		/// </summary>
		private void BuildServerMenuHandler(Object sender, EventArgs args)
		{
			int nViewers = 1;
			int nOnline = 1;
			// Clean the context menu ´Switch the current presentation´
			menuSwitchPresentations.MenuItems.Clear();

			for (int i = 0; i < 6; i++)
			{
				if (contexts[i].PresentationReady == true)
				{
					// Add a new context menu item for the loaded
					// presentation
					PresentationMenuItem item = new PresentationMenuItem();
					item.serverIndex = i;
					if (i == currentContext.PresentationID)
					{
						item.Checked = true;
					}
					// Assumes the UI tab at index i belongs to the context at index i.
					if (((baseTabPage)control.UI.tabs[i]).IsViewer)
					{
						item.Text = "Viewer " + nViewers.ToString();
						nViewers++;
					}
					else
					{
						item.Text = "Online " + nOnline.ToString();
						nOnline++;
					}
					item.Click += new EventHandler(item_Click);
					menuSwitchPresentations.MenuItems.Add(item);
				}
			}
		}
		#endregion Switching Server delegates
		/// <summary>
		/// Runs the slide-change handlers before the repaint so the current context's bitmap, links
		/// and animations are set up for the slide shown.
		/// </summary>
		private void StartPresentationDelegate(Object sender, EventArgs args)
		{
			Show();
			slideChange();
			Invalidate();
		}

		/// <summary>
		/// Clears the switch submenu so no stale presentation stays selectable once the window is
		/// hidden.
		/// </summary>
		private void StopPresentationDelegate(Object sender, EventArgs args)
		{
			// Clean the context menu ´Switch the current presentation´
			menuSwitchPresentations.MenuItems.Clear();
			Hide();
		}
		/// <summary>
		/// currentContext has already been switched by the server message, so a repaint is enough
		/// to show the other presentation.
		/// </summary>
		private void ChangePresentation(Object sender, EventArgs args)
		{
			Invalidate();
		}
		#endregion MVC delegates

		protected override void Dispose( bool disposing )
		{
			base.Dispose (disposing);
		}
		/// <summary>
		/// Sets up a maximized, fixed tool window without a control box, attaches the context menu
		/// and wires the keyboard and mouse handlers.
		/// </summary>
		private void InitializeComponent()
		{
			this.PresentationMenu = new System.Windows.Forms.ContextMenu();
			this.menuSwitchPresentations = new System.Windows.Forms.MenuItem();
			this.menuChangeTypeDraw = new System.Windows.Forms.MenuItem();
			this.menuChangePen = new System.Windows.Forms.MenuItem();
			this.menuDeleteDraw = new System.Windows.Forms.MenuItem();
			this.menuDeleteDrawAll = new System.Windows.Forms.MenuItem();
			this.menuStopPresentationMenu = new System.Windows.Forms.MenuItem();
			// 
			// PresentationMenu
			// 
			this.PresentationMenu.MenuItems.Add(this.menuSwitchPresentations);
			this.PresentationMenu.MenuItems.Add(this.menuChangeTypeDraw);
			this.PresentationMenu.MenuItems.Add(this.menuChangePen);
			this.PresentationMenu.MenuItems.Add(this.menuDeleteDraw);
			this.PresentationMenu.MenuItems.Add(this.menuDeleteDrawAll);
			this.PresentationMenu.MenuItems.Add(this.menuStopPresentationMenu);
			//
			// menuSwitchPresentations
			this.menuSwitchPresentations.Text = "Switch Presentations";
			this.menuSwitchPresentations.Click += new System.EventHandler(this.menuSwitchPresentations_Click);
			//
			// menuChangeTypeDraw
			this.menuChangeTypeDraw.Text = "Change type of drawing";
			this.menuChangeTypeDraw.Click += new System.EventHandler(this.menuChangeTypeDraw_Click);
			//
			// menuChangePen
			this.menuChangePen.Text = "Change Pen / Color";
			this.menuChangePen.Click += new System.EventHandler(this.menuChangePen_Click);
			//
			// menuDeleteDraw
			this.menuDeleteDraw.Text = "Delete drawings on slide";
			this.menuDeleteDraw.Click += new System.EventHandler(this.menuDeleteDraw_Click);
			//
			// menuDeleteDrawAll
			this.menuDeleteDrawAll.Text = "Delete all drawings";
			this.menuDeleteDrawAll.Click += new System.EventHandler(this.menuDeleteDrawAll_Click);
			//
			// menuStopPresentationMenu
			this.menuStopPresentationMenu.Text = "Stop Presentations";
			this.menuStopPresentationMenu.Click += new System.EventHandler(this.StopPresentationMenu_Click);
			// 
			// formPresentation
			// 
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(240, 296);
			this.ContextMenu = this.PresentationMenu;
			this.ControlBox = false;
			this.Text = "Presentation";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(formPresentation_KeyDown);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(formPresentation_MouseDown);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(formPresentation_MouseUp);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(formPresentation_MouseMove);
		}
		/// <summary>
		/// Posts a ClosePresentation message to this form's own queue, so the hide happens through
		/// the message thread's handler.
		/// </summary>
		internal void ClosePresentation(int serverID)
		{
			if (contexts[serverID] != null)
			{
				PresentationMsg msgPresentation =
					(PresentationMsg)StaticMsgQueue.RequestMsgSlot(typeof(PresentationMsg));
				msgPresentation.Action = PresentationMsg.PresentationAction.ClosePresentation;
				msgPresentation.serverID = serverID;
				q.SendMessage(msgPresentation);
	        	StaticMsgQueue.ReleaseMsgSlot(msgPresentation);
				
			}
		}
		#region Loading presentation
		/// <summary>
		/// Lists the folder's files, builds the slide path list and one stroke table per slide, and
		/// loads the bitmap for the context's current slide index, which is 1-based. On failure it
		/// returns false and warns the facilitator unless the presentation is offline.
		/// </summary>
		private bool LoadPresentation(int serverID, string filePath)
		{
			try
			{
				string [] imageFilenames = Directory.GetFiles(filePath);
				int iSlides = 0;
				string imagePath;
				DataTable newTable;
				// A reload starts from an empty path list, so slides are not counted twice.
				if(contexts[serverID].arr.Count > 0)
				{
					contexts[serverID].arr.Clear();
					GC.Collect();
				}
				foreach (string t in imageFilenames)
				{
					// The match is case-sensitive, and only the count of matching files is used:
					// each slide path is rebuilt as a number, so a folder with a.JPG and b.JPG
					// yields path\1.JPG and path\2.JPG.
					if (t.EndsWith(".JPG"))
					{
						iSlides += 1;
						imagePath = filePath + @"\"+ Convert.ToString(iSlides)+".JPG";
						contexts[serverID].arr.Add(imagePath);
					}
				}
				DataSet dsNew = new DataSet();
				newTable = new DataTable();
				// Paint and the mouse handlers use these columns by position, not by name: index 0
				// holds the slide, 1 to 4 the segment's x1, y1, x2, y2 and 5 to 7 red, green and
				// blue, leaving the ninth column empty.
				newTable.Columns.Add("Slide", Type.GetType("System.Int32"));
				newTable.Columns.Add("ID", Type.GetType("System.Int32"));
				newTable.Columns.Add("StartPointX", Type.GetType("System.Int32"));
				newTable.Columns.Add("StartPointY", Type.GetType("System.Int32"));
				newTable.Columns.Add("EndPointX", Type.GetType("System.Int32"));
				newTable.Columns.Add("EndPointY", Type.GetType("System.Int32"));
				newTable.Columns.Add("ColorR", Type.GetType("System.Int32"));
				newTable.Columns.Add("ColorG", Type.GetType("System.Int32"));
				newTable.Columns.Add("ColorB", Type.GetType("System.Int32"));
				for (int i = contexts[serverID].dsDrawPoint.Tables.Count; i < contexts[serverID].arr.Count; i++)
				{
					// One empty drawing table is added per slide, so table n-1 holds the strokes
					// of slide n. Only slides without a table get one, so reloading the same
					// presentation keeps its strokes and adds no second set.
					contexts[serverID].dsDrawPoint.Tables.Add(newTable.Clone());
				}
				// slideIndex is 1-based, so slide 1 is arr[0]; an index past the list throws and
				// the load counts as failed.
				contexts[serverID].bitmapCurrentSlide = new Bitmap(Path.GetFullPath((string)contexts[serverID].arr[contexts[serverID].slideIndex - 1]));
				Invalidate();
			}
			catch (Exception)
			{
				// Warn the facilitator!
				if (!contexts[serverID].IsOffline)
				{
					// Offline presentations fail without a report to the controller.
					control.MissingFiles(serverID, "Error in loading presentation data!");
				}
				return false;
			}
			return true;
		}
	
		/// <summary>
		/// Reads the presentation XML into a new DataSet and rebuilds the link rectangles for the
		/// current slide. The file path is the caller's folder and file name joined without a
		/// separator.
		/// </summary>
		private bool LoadData(int serverID, string file)
		{
			try
			{
				if(File.Exists(file))
				{
					// A new DataSet replaces the old one, so data from an earlier load is not
					// mixed into this one.
					contexts[serverID].ds = new System.Data.DataSet("Data");
					contexts[serverID].ds.ReadXml(file);
					contexts[serverID].arrRect = new ArrayList();
					// arrRect was just replaced, so the current slide's links are filled in again
					// before any paint.
					CreateRect(serverID, contexts[serverID].slideIndex);
					return true;
				}
				control.MissingFiles(serverID," Missing presentation XMl file");
				return false;
			}
			catch(Exception exp)
			{
				control.MissingFiles(serverID, exp.Message);
				return false;
			}
		}

		#endregion
		/// <summary>
		/// On a slide change it resets the stroke points, loads the new slide's bitmap, rebuilds
		/// its links and shows its first animation step; otherwise it only swaps in the current
		/// step's animations. Exceptions are swallowed, and if one occurs before the flag is
		/// cleared, IsSlideChange stays true and the next call retries a full slide change.
		/// </summary>
		private void formPresentation_SlideChange()
		{
			try
			{
				if(currentContext.IsSlideChange)
				{
					// isPainting is saved, cleared while links and animations are rebuilt, then
					// restored, so draw mode survives the slide change.
					bool isPainting = currentContext.isPainting;
					ptml.X = 0;ptml.Y = 0;
					ptmr.X = 0;ptmr.Y = 0;
					ptme.X = 0;ptme.Y = 0;
					currentContext.bitmapCurrentSlide = new Bitmap(Path.GetFullPath((string)currentContext.arr[currentContext.slideIndex-1]));
					currentContext.isPainting = false;
					CreateRect(currentContext.PresentationID, currentContext.slideIndex);
					CreateAnim(currentContext.slideIndex);
					currentContext.isPainting = isPainting;
					Invalidate();
					currentContext.IsSlideChange = false;
				}
				else
				{
					// Reached when Next only advanced stepOfSlide within the same slide.
					StepChange();
					Invalidate();
				}
			}
			catch(Exception)
			{
			}
		}
		/// <summary>
		/// Replaces the animation list with the elements of the current step only, so images from
		/// earlier steps are no longer drawn.
		/// </summary>
		private void StepChange()
		{
			currentContext.arrAnim.Clear();
			DataRow[] slidesSteps = currentContext.ds.Tables[0].Rows[currentContext.slideIndex-1].GetChildRows("SlidesSteps");
			ArrayList arrlistID = new ArrayList();
			foreach(DataRow drSlidesSteps in slidesSteps)
			{
				foreach(DataRow drStepElements in currentContext.ds.Tables[3].Rows)
				{
					// Step rows are matched to element rows by their first columns as text, and
					// only steps whose third column equals stepOfSlide count.
					if(drSlidesSteps[0].ToString() == drStepElements[0].ToString() && currentContext.stepOfSlide == int.Parse(drSlidesSteps[2].ToString()))
					{
						arrlistID.Add((int)drStepElements[2]);
					}
				}
			}
			for(int i=0;i<arrlistID.Count;i++)
			{
				// The collected IDs are 1-based row positions in table 3, e.g. ID 3 reads Rows[2],
				// and the parent row through the AnimationElementSteps relation holds the
				// element's position and image name.
				DataRow anim = currentContext.ds.Tables[3].Rows[int.Parse(arrlistID[i].ToString())-1].GetParentRow("AnimationElementSteps");
				// The image path is pathToFiles, the name in column 6 and ".jpg" joined as plain
				// text.
				currentContext.arrAnim.Add(new AnimRect(Convert.ToInt32(anim["GoToSlide"]),
					new Rectangle(Convert.ToInt32(anim["Left"]),
					Convert.ToInt32(anim["Top"]),
					Convert.ToInt32(anim["Width"]),
					Convert.ToInt32(anim["Height"])),
					new Bitmap(Path.GetFullPath(currentContext.pathToFiles+anim[6]+".jpg"))));
			}

		}
		#region Creating region
		/// <summary>
		/// Builds the clickable link rectangles of a 1-based slide from the rows related through
		/// "Slides TextBox", each with its target slide and orientation.
		/// </summary>
		private void CreateRect(int serverID, int Index)
		{
			DataRow[] rect =  contexts[serverID].ds.Tables[0].Rows[Index-1].GetChildRows("Slides TextBox");
			contexts[serverID].arrRect.Clear();
			for(int i = 0;i<rect.Length;i++)
			{
				contexts[serverID].arrRect.Add(new Rect(Convert.ToInt32(rect[i]["GoToSlide"]),
					new Rectangle(Convert.ToInt32(rect[i]["Left"]),
					Convert.ToInt32(rect[i]["Top"]),
					Convert.ToInt32(rect[i]["Width"]),
					Convert.ToInt32(rect[i]["Height"])),
					Convert.ToInt32(rect[i]["Orientation"])));
			}
		}
		/// <summary>
		/// Same lookup as StepChange, but first reads the slide's step count and restarts at step
		/// 1, so a newly entered slide shows its first step.
		/// </summary>
		private bool CreateAnim(int Index)
		{
			// Column 2 of the slide row gives the number of steps; Next moves on to the next slide
			// once stepOfSlide reaches it.
			currentContext.stepsOfSlide = (int)currentContext.ds.Tables[0].Rows[currentContext.slideIndex-1][2];
			currentContext.stepOfSlide = 1;
			currentContext.arrAnim.Clear();
			DataRow[] slidesSteps = currentContext.ds.Tables[0].Rows[currentContext.slideIndex-1].GetChildRows("SlidesSteps");
			ArrayList arrlistID = new ArrayList();
			foreach(DataRow drSlidesSteps in slidesSteps)
			{
				foreach(DataRow drStepElements in currentContext.ds.Tables[3].Rows)
				{
					if(drSlidesSteps[0].ToString() == drStepElements[0].ToString() && currentContext.stepOfSlide == int.Parse(drSlidesSteps[2].ToString()))
					{
						arrlistID.Add((int)drStepElements[2]);
					}
				}
			}
			for(int i=0;i<arrlistID.Count;i++)
			{
				DataRow anim = currentContext.ds.Tables[3].Rows[int.Parse(arrlistID[i].ToString())-1].GetParentRow("AnimationElementSteps");
				currentContext.arrAnim.Add(new AnimRect(Convert.ToInt32(anim["GoToSlide"]),
					new Rectangle(Convert.ToInt32(anim["Left"]),
					Convert.ToInt32(anim["Top"]),
					Convert.ToInt32(anim["Width"]),
					Convert.ToInt32(anim["Height"])),
					new Bitmap(Path.GetFullPath(currentContext.pathToFiles+anim[6]+".jpg"))));
			}
			return true;
		}
		#endregion

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
		}
		#region Paint funcionality
		/// <summary>
		/// Draws nothing from slides until some are loaded, and draws strokes only in draw mode.
		/// </summary>
		private void formPresentation_Paint(Object sender, PaintEventArgs e)
		{
			if (currentContext.arr.Count != 0) 
			{
				// The slide is drawn unscaled at the top-left corner, so link and stroke
				// coordinates are in the bitmap's pixels.
				e.Graphics.DrawImage(currentContext.bitmapCurrentSlide,0,0);
				for(int i =0;i<currentContext.arrRect.Count;i++)
				{
					e.Graphics.DrawRectangle(penRect,((Rect)currentContext.arrRect[i]).Rectangle);
				}
				if(currentContext.arrAnim.Count > 0)
				{
					for(int i =0;i<currentContext.arrAnim.Count;i++)
					{
						// Only the image's position is used; the rectangle's width and height do
						// not scale it.
						e.Graphics.DrawImage(((AnimRect)currentContext.arrAnim[i]).image,
							((AnimRect)currentContext.arrAnim[i]).rectangle.X,
							((AnimRect)currentContext.arrAnim[i]).rectangle.Y);
					}
				}
			}
			if (currentContext.isPainting) 
			{
				// Without a press in progress every stored segment of the slide is redrawn, each
				// in its own color.
				if (IsDown == false)
				{				
					for (int i = 0; i < currentContext.dsDrawPoint.Tables[currentContext.slideIndex - 1].Rows.Count; i++)
					{
						// Columns 5 to 7 hold red, green and blue.
						pen.Color = Color.FromArgb((
							int)currentContext.dsDrawPoint.Tables[currentContext.slideIndex - 1].Rows[i][5], 
							(int)currentContext.dsDrawPoint.Tables[currentContext.slideIndex - 1].Rows[i][6],
							(int)currentContext.dsDrawPoint.Tables[currentContext.slideIndex - 1].Rows[i][7]);
						e.Graphics.DrawLine(pen,
							(int)currentContext.dsDrawPoint.Tables[currentContext.slideIndex - 1].Rows[i][1],
							(int)currentContext.dsDrawPoint.Tables[currentContext.slideIndex - 1].Rows[i][2],
							(int)currentContext.dsDrawPoint.Tables[currentContext.slideIndex - 1].Rows[i][3],
							(int)currentContext.dsDrawPoint.Tables[currentContext.slideIndex - 1].Rows[i][4]);
					}
				}
				else
				{
					// During a press only the last row is drawn, since MouseMove invalidates just
					// that segment's box; an empty table throws and nothing is drawn.
					try
					{
						e.Graphics.DrawLine(pen,(int)currentContext.dsDrawPoint.Tables[currentContext.slideIndex-1].Rows[currentContext.dsDrawPoint.Tables[currentContext.slideIndex-1].Rows.Count-1][1],(int)currentContext.dsDrawPoint.Tables[currentContext.slideIndex-1].Rows[currentContext.dsDrawPoint.Tables[currentContext.slideIndex-1].Rows.Count-1][2] , (int)currentContext.dsDrawPoint.Tables[currentContext.slideIndex-1].Rows[currentContext.dsDrawPoint.Tables[currentContext.slideIndex-1].Rows.Count-1][3], (int)currentContext.dsDrawPoint.Tables[currentContext.slideIndex-1].Rows[currentContext.dsDrawPoint.Tables[currentContext.slideIndex-1].Rows.Count-1][4]);
					}
					catch
					{
					}
					
				}
			}
		}
		#endregion
		#region Handling user's input
		/// <summary>
		/// Arrow keys and Enter run whatever function the options assign to them; keys are ignored
		/// until slides are loaded, and exceptions are swallowed.
		/// </summary>
		private void formPresentation_KeyDown(Object sender, KeyEventArgs e)
		{
			try
			{
				if (currentContext.arr.Count != 0) 
				{
					switch(e.KeyCode)
					{
						case Keys.Enter:
						{
							ProcessFunctionality(options.Enter, null);
							break;
						}
						case Keys.Right:
						{
							ProcessFunctionality(options.Right, null);
							break;
						}
						case Keys.Left:
						{
							ProcessFunctionality(options.Left, null);
							break;
						}
						case Keys.Up:
						{
							ProcessFunctionality(options.Up, null);
							break;
						}
						case Keys.Down:
						{
							ProcessFunctionality(options.Down, null);
							break;
						}
					}
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// In draw mode a press starts a stroke; otherwise it follows the first link rectangle
		/// under the pointer.
		/// </summary>
		private void formPresentation_MouseDown(Object sender, MouseEventArgs e)
		{
			if (currentContext.isPainting) 
			{
				ptml.X = e.X;
				ptml.Y = e.Y;
				IsDown = true;
			}
			// For point drawing with the left button the segment end starts at the press point, so
			// the first segment begins at the press.
			if (currentContext.Action == "Point" & currentContext.isPainting & e.Button.ToString() == "Left")
			{
				ptme.X = e.X;
				ptme.Y = e.Y;
			}
			if(!currentContext.isPainting)
			{
				for (int i=0;i<currentContext.arrRect.Count;i++)
				{
					// The click becomes a 1x1 rectangle, so a hit means the point lies inside the
					// link.
					if(((Rect)currentContext.arrRect[i]).Rectangle.IntersectsWith(new Rectangle(e.X,e.Y,1,1)))
					{
						// A target past the last slide falls back to slide 1, e.g. a link to slide
						// 15 in a 12-slide presentation opens slide 1.
						if(((Rect)currentContext.arrRect[i]).GoToSlide > currentContext.arr.Count)
						{
							currentContext.slideIndex = 1;
						}
						else
						{
							currentContext.slideIndex = ((Rect)currentContext.arrRect[i]).GoToSlide;
						}
						currentContext.IsSlideChange = true;
						if (!currentContext.IsOffline)
						{
							control.GotoSlide(currentContext.PresentationID, currentContext.slideIndex);
						}
						// Called directly, since mouse events already run on the window's thread.
						slideChange();
						break;
					}
				}
			}
		}
		/// <summary>
		/// Batches stroke points into one SendDrawing message, taking them from the static ptml and
		/// ptme. Without flush the first nine points are stored; the tenth, or any point with
		/// flush, is added and the whole packet is sent, so pts needs room for ten entries.
		/// </summary>
		private void HandlePointDrawing(Point lp, Point rp, bool flush)
		{
			if (drawingMsg == null)
			{
				drawingMsg = (SendDrawing)StaticMsgQueue.RequestMsgSlot(typeof(SendDrawing));
			}
			// firstFreePt 0 to 8 only appends; at 9 the packet is full and falls through to
			// sending.
			if (!flush && drawingMsg.firstFreePt < 9)
			{
				// Add a new point to the queue
				drawingMsg.pts[drawingMsg.firstFreePt].l = ptml;
				drawingMsg.pts[drawingMsg.firstFreePt].r = ptme;
				drawingMsg.firstFreePt++;
			}
			else
			{
				// Send the packet of points:
				drawingMsg.pts[drawingMsg.firstFreePt].l = ptml;
				// The closing point is stored before sending so it is part of this packet.
				drawingMsg.pts[drawingMsg.firstFreePt].r = ptme;
				drawingMsg.firstFreePt++;
				drawingMsg.slide = currentContext.slideIndex;
				drawingMsg.Action = SendDrawing.DrawingType.Point;
				drawingMsg.color.R = currentContext.countColor.R;
				drawingMsg.color.G = currentContext.countColor.G;
				drawingMsg.color.B = currentContext.countColor.B;
				drawingMsg.sizePen = currentContext.sizePen;
				drawingMsg.serverID = currentContext.PresentationID;
				// Offline, the packet is still filled but only released, not sent.
				if (!currentContext.IsOffline)
				{
					control.SendMessage(drawingMsg);
				}
				// Releasing and nulling makes the next point request a fresh slot.
				StaticMsgQueue.ReleaseMsgSlot(drawingMsg);
				drawingMsg = null;
			}
		}

		/// <summary>
		/// Adds a stroke segment from ptml to the pointer while the left button is held in point
		/// mode, then makes the pointer the start of the next segment.
		/// </summary>
		private void formPresentation_MouseMove(Object sender, MouseEventArgs e)
		{
			// Both X and Y must differ from the segment start, so a purely horizontal or vertical
			// move, e.g. (10,10) to (15,10), adds nothing until both coordinates change.
			if (currentContext.Action == "Point" && currentContext.isPainting && e.Button.ToString() == "Left" && IsDown && 
				(ptml.X != e.X) && (ptml.Y != e.Y))
			{
				ptme.X = e.X;
				ptme.Y = e.Y;

				// 27.10.05 New funcionality for sending mouse pointer
				// positions to the viewers
				if (curLeftX != ptml.X || curLeftY != ptml.Y || 
					curRightX != ptme.X || curRightY != ptme.Y)
				{
					// Stored before the row is added, so an identical segment on the next event is
					// skipped.
					curLeftX = ptml.X;
					curLeftY = ptml.Y;
					curRightX = ptme.X;
					curRightY = ptme.Y;
					// Eight values fill the first eight columns by position; see the layout in
					// LoadPresentation.
					currentContext.dsDrawPoint.Tables[currentContext.slideIndex-1].Rows.Add(
						new object[]
						{
							currentContext.slideIndex, ptml.X, ptml.Y, ptme.X, ptme.Y, 
							currentContext.countColor.R,currentContext.countColor.G,currentContext.countColor.B
						}	
						);
					HandlePointDrawing(ptml, ptme, false);
				// Save the rectangle for invalidating the next frame:
					width = System.Math.Abs(ptml.X - ptme.X);
					height = System.Math.Abs(ptml.Y - ptme.Y);
					UpperLeftX = ptml.X >= ptme.X ? ptme.X : ptml.X;
					UpperLeftY = ptml.Y >= ptme.Y ? ptme.Y : ptml.Y;
					// The box is grown by one pixel on each side so the line's edge is repainted,
					// e.g. ptml (10,20) and ptme (15,12) give width 5, height 8 and the rectangle
					// (9,11,7,10).
					Invalidate(new Rectangle(UpperLeftX - 1, UpperLeftY - 1, width + 2, height + 2));

					// Chains the segments into one continuous stroke.
					ptml.X = ptme.X;
					ptml.Y = ptme.Y;
				}
				
			}
		}
		/// <summary>
		/// Ends a press: clears IsDown and, for point drawing, stores and sends the last segment.
		/// Outside draw mode it only resets the release point; exceptions are swallowed.
		/// </summary>
		private void formPresentation_MouseUp(Object sender, MouseEventArgs e)
		{
			try
			{
				if (currentContext.isPainting) 
				{
					ptmr.X = e.X;
					ptmr.Y = e.Y;
					IsDown = false;
					switch(currentContext.Action)
					{
						case "Line":
						{
							// Pads slide numbers below 10 with a leading zero.
							if(currentContext.slideIndex.ToString().Length < 2)
							{
								slides = "0"+currentContext.slideIndex.ToString();
							}
							else
							{
								slides = currentContext.slideIndex.ToString();
							}
							if (!currentContext.IsOffline)
							{
								// Repaints the box between press and release with a two-pixel
								// margin, unless a coordinate is 1 or less, in which case no
								// margin is taken on that side.
								Invalidate(new Rectangle(ptml.X >= ptmr.X ? ptmr.X > 1 ? ptmr.X - 2 : ptmr.X 
									: ptml.X > 1 ? ptml.X - 2 : ptml.X, 
									ptml.Y >= ptmr.Y ? ptmr.Y > 1 ? ptmr.Y - 2 : ptmr.Y 
									: ptml.Y > 1 ? ptml.Y - 2 : ptml.Y,
									System.Math.Abs(ptmr.X - ptml.X) + 2, 
									System.Math.Abs(ptmr.Y - ptml.Y) + 2));
							}
						}
							break;
						// Rectangle and circle releases store nothing.
						case "Rectangle":
							break;
						case "Circle":
							break;
						case "Point":
						{

								// After any MouseMove ptml equals ptme, so this closing row is a
								// single point at the last pointer position.
								curLeftX = ptml.X;
								curLeftY = ptml.Y;
								curRightX = ptme.X;
								curRightY = ptme.Y;
								currentContext.dsDrawPoint.Tables[currentContext.slideIndex-1].Rows.Add(
									new object[]
									{
										currentContext.slideIndex, ptml.X, ptml.Y, ptme.X, ptme.Y, 
										currentContext.countColor.R,currentContext.countColor.G,currentContext.countColor.B
									}	
								);
								// flush sends whatever is still batched, so no points stay
								// buffered after release.
								HandlePointDrawing(ptml, ptme, true);
							

							// A full repaint now that IsDown is false redraws every segment in its
							// own color.
							Invalidate();
							ptml.X = ptme.X;
							ptml.Y = ptme.Y;
						}
						break;
						default:
							break;

					}

				}
				else
				{
					// Outside draw mode only the release point is reset.
					ptmr.X = 0;
					ptmr.Y = 0;
				}
			}
			catch
			{
			}
		}
		#endregion Handling user's input

		/// <summary>
		/// Applies a function to the presentation on screen.
		/// </summary>
		internal void ProcessFunctionality(OptionsData.Functions functions, object func)
		{
			ProcessFunctionality(currentContext.PresentationID, functions, func);
		}

		/// <summary>
		/// Applies a function to the given server's context; the window is redrawn only when that
		/// server is the one on screen, except that Delete, DeleteAll and Draw always refresh.
		/// </summary>
		internal void ProcessFunctionality(int serverID, OptionsData.Functions functions, object func)
		{
			switch(functions)
			{
					#region StopPresentation
				case OptionsData.Functions.StopPresenttion:
					try
					{
						if (MessageBox.Show("Do you want to quit the presentation", "Question", 
							MessageBoxButtons.OKCancel, MessageBoxIcon.Question, 
							MessageBoxDefaultButton.Button1) == DialogResult.OK)
						{
							// Stopping happens only after the user confirms with OK.
							StopThread = true;
							control.StopPresentation(serverID, contexts[serverID].IsOffline);
						}
					}
					catch(Exception exp)
					{
						control.MissingFiles(serverID,exp.Message);
					}
					break;
					#endregion 
					#region Next Slide
				case OptionsData.Functions.Next:
					// The slide moves on only after its last step; before that Next just reveals
					// the next step.
					if(contexts[serverID].stepOfSlide >= contexts[serverID].stepsOfSlide)
					{
						// Wraps around, e.g. Next on slide 10 of 10 goes to slide 1.
						if(contexts[serverID].slideIndex >= contexts[serverID].arr.Count)
						{
							contexts[serverID].slideIndex = 1;
						}
						else
						{
							contexts[serverID].slideIndex++;
						}
						contexts[serverID].IsSlideChange = true;
						if (!contexts[serverID].IsOffline)
						{
							control.GotoSlide(serverID, contexts[serverID].slideIndex);
						}
					}
					else
					{
						// IsSlideChange is left false, so the slide-change handler takes the step
						// path.
						contexts[serverID].stepOfSlide++;
						if (!contexts[serverID].IsOffline)
						{
							control.Next(serverID);
						}
					}
					// Other servers' positions change without a repaint; they are drawn when
					// switched to.
					if (serverID == currentContext.PresentationID)
					{
						IsSlideChange = true;
						slideChange();
					}
					break;
					#endregion 
					#region Prev Slide
				case OptionsData.Functions.Prev:
						// Wraps backwards, e.g. Prev on slide 1 of 10 goes to slide 10.
						if(contexts[serverID].slideIndex <= 1)
						{
							contexts[serverID].slideIndex = contexts[serverID].arr.Count;
						}
						else
						{
							contexts[serverID].slideIndex--;
						}
						contexts[serverID].IsSlideChange = true;
						if (!contexts[serverID].IsOffline)
						{
							control.GotoSlide(serverID, contexts[serverID].slideIndex);
						}
						// Prev always leaves the slide, and the target starts at its first step.
						contexts[serverID].stepOfSlide = 1;
						if (serverID == currentContext.PresentationID)
						{
							IsSlideChange = true;
							slideChange();
						}
					break;
					#endregion
					#region Move to Presentation
				case OptionsData.Functions.SwitchPresentation:
					// Searches the other five slots in order after serverID and wraps past 5,
					// taking the first ready one, e.g. from 5 with only context 1 ready it checks
					// 0 and then picks 1.
					for (int i = serverID, tour = 0; tour < 6; tour++, i++)
					{
						if (i >= 6)
						{
							i = 0;
						}
						if (i != serverID)
						{
							if (contexts[i].PresentationReady)
							{
								// The switch itself is left to the controller; only the check
								// marks are updated here.
								control.SwitchCurrentServer(i);
								foreach (PresentationMenuItem item in menuSwitchPresentations.MenuItems)
								{
									item.Checked = false;
									if (item.serverIndex == i)
									{
										item.Checked = true;
									}
								}
								break;
							}
						}
					}
					break;
					#endregion 
					#region Pen color
				case OptionsData.Functions.Color:
						// Modal; the picker's color and pen size are copied however the dialog was
						// closed.
						formTypePicker.ShowDialog();
						contexts[serverID].countColor = formTypePicker.color;
						contexts[serverID].sizePen = formTypePicker.sizePen;
					break;
					#endregion 
					#region Delete
				case OptionsData.Functions.Delete:
					try
					{
						// Only the current slide's table is emptied; the table itself stays, so
						// slide indexes still match.
						contexts[serverID].dsDrawPoint.Tables[contexts[serverID].slideIndex-1].Clear();
						if (!contexts[serverID].IsOffline)
						{
							control.Delete(serverID, contexts[serverID].slideIndex);
						}
						Refresh();
					}
					catch(Exception ex)
					{
						MessageBox.Show(ex.Message);
					}
					break;
					#endregion 
					#region Delete all
				case OptionsData.Functions.DeleteAll:
					try
					{
						// Tables are emptied, not removed, so every slide keeps a table to draw
						// into.
						for(int i =0;i<contexts[serverID].dsDrawPoint.Tables.Count;i++)
						{
							contexts[serverID].dsDrawPoint.Tables[i].Clear();
						}
						if (!contexts[serverID].IsOffline)
						{
							control.DeleteAll(serverID);
						}
						Refresh();
					}
					catch(Exception ex)
					{
						MessageBox.Show(ex.Message);
					}
					break;
					#endregion
					#region Un/Draw mode
				case OptionsData.Functions.Draw:
					// Toggles draw mode and tells the controller to show or hide drawings unless
					// offline.
					if (contexts[serverID].isPainting) 
					{
						contexts[serverID].isPainting = false;
						// The context menu comes back when drawing ends.
						ContextMenu = PresentationMenu;
						if (!contexts[serverID].IsOffline)
						{
							control.HideDrawing(serverID);
						}
						Refresh();
					}
					else
					{
						contexts[serverID].isPainting = true;
						// With no context menu, a right-click in draw mode opens nothing.
						this.ContextMenu = null;
						if (!contexts[serverID].IsOffline)
						{
							control.ShowDrawing(serverID);
						}
						Refresh();
					}
					break;
					#endregion
				case OptionsData.Functions.GoToSlide:
					// func must be a boxed int slide number. The slide is redrawn only if it
					// belongs to the presentation on screen, on the window's thread, since this
					// comes from the message thread.
					contexts[serverID].slideIndex = (int) func;
					contexts[serverID].IsSlideChange = true;
					if (serverID == currentContext.PresentationID)
					{
						this.Invoke(slideChange);
					}
					break;
				default:
					break;
			}
		}

		private void StopPresentationMenu_Click(object sender, System.EventArgs e)
		{
			ProcessFunctionality(OptionsData.Functions.StopPresenttion, null);		
		}

		private void menuDeleteDrawAll_Click(object sender, System.EventArgs e)
		{
			ProcessFunctionality(OptionsData.Functions.DeleteAll, null);		
		}

		#region Messages loop funcionality
		public Hashtable EventTable
		{
			get {return mEventTable; }
		}
		private void InitEventTable()
		{
			// Hashtable.Add throws on a duplicate key, so each message type can be mapped only
			// once.
			mEventTable = new Hashtable();
			mEventTable.Add(typeof(Drawings), new ProcessMessage(ProcessDrawings));
			mEventTable.Add(typeof(SendDrawing), new ProcessMessage(ProcessSendDrawing));
			mEventTable.Add(typeof(Connection), new ProcessMessage(ProcessConnection));
			mEventTable.Add(typeof(Navigation), new ProcessMessage(ProcessNavigation));
			mEventTable.Add(typeof(PresentationMsg), new ProcessMessage(ProcessPresentationMsg));
			mEventTable.Add(typeof(ApplicationMsg), new ProcessMessage(ProcessApplicationMsg));
 			mEventTable.Add(typeof(DataManipulationMsg), new ProcessMessage(ProcessDataManipulationMsg));
			mEventTable.Add(typeof(ServerMsg), new ProcessMessage(ProcessServerMsg));
		}

		#region MessageProcessors
		// Drawing functions
		public void ProcessDrawings(MessageBase m)
		{
		}
		public void ProcessSendDrawing(MessageBase m)
		{
		}
		// Connection function
		public void ProcessConnection(MessageBase m){
			Connection msg = (Connection) m;
			switch (msg.Action)
			{
				case Connection.ConnectionAction.Connect:
					break;
				default:
					break;
			}
		}
		public void ProcessNavigation(MessageBase m)
		{
			Navigation msg = (Navigation) m;
			// Only client slide jumps are handled; the slide number is passed boxed, as GoToSlide
			// expects.
			if (msg.Action == Navigation.NavigationAction.GoToSlideClient)
				ProcessFunctionality(msg.serverID, OptionsData.Functions.GoToSlide, msg.Slide);
		}
		public void ProcessPresentationMsg(MessageBase m)
		{
			PresentationMsg msgPresentation = (PresentationMsg) m;
			switch (msgPresentation.Action)
			{ 
				case PresentationMsg.PresentationAction.LoadPresentation:
					
					// Paths are replaced only when they differ, so resending the same presentation
					// keeps the existing context state; another presentation drops the strokes of
					// the one before.
					if(contexts[msgPresentation.serverID] == null || 
						contexts[msgPresentation.serverID].pathToFiles != msgPresentation.path ||
						contexts[msgPresentation.serverID].pathToXmlData != msgPresentation.xml)
					{
						contexts[msgPresentation.serverID].dsDrawPoint.Tables.Clear();
						contexts[msgPresentation.serverID].PresentationID = msgPresentation.serverID;
						contexts[msgPresentation.serverID].pathToFiles = msgPresentation.path;
						contexts[msgPresentation.serverID].pathToXmlData = msgPresentation.xml;
					}
					// The offline flag is updated even when the paths match.
					contexts[msgPresentation.serverID].IsOffline = msgPresentation.IsOffline;
					currentContext = contexts[msgPresentation.serverID];
					// Both flags are cleared, so a later PresentationReady is needed before the
					// presentation is shown.
					currentContext.startPresentation = currentContext.PresentationReady = false;
					break;
					
				case PresentationMsg.PresentationAction.StartPresentation:
					contexts[msgPresentation.serverID].IsOffline = msgPresentation.IsOffline;
					// Not ready yet: startPresentation is set instead, and PresentationReady shows
					// it once loading finishes.
					if (contexts[msgPresentation.serverID].PresentationReady == true)
					{
							currentContext = contexts[msgPresentation.serverID];
							this.Invoke(startPresentationDelegate);
					}
					else
					{
							contexts[msgPresentation.serverID].startPresentation = true;
					}
					break;
				case PresentationMsg.PresentationAction.PresentationReady:
					// The presentation is ready;
					// Load the XML
					if (!LoadData(msgPresentation.serverID, msgPresentation.path + msgPresentation.xml))
						break;
					// Load the frames
					if (!LoadPresentation(msgPresentation.serverID, msgPresentation.path))
						break;
					// Set only after both the XML and the frames load; a failure in either skips
					// starting and the menu rebuild.
					contexts[msgPresentation.serverID].PresentationReady = true;
					// Start the presentation for slide 0 :
					if (contexts[msgPresentation.serverID].startPresentation == true)
					{
						// If we are waiting to start the presentation
						// make the active server that has sent this msg
						// And start it:
						currentContext = contexts[msgPresentation.serverID];
						// Shows the presentation only if a StartPresentation came before it was
						// ready.
						this.Invoke(startPresentationDelegate);
					}
					// Change the context menu:
					this.Invoke(BuildServerMenuDelegate);
					break;
				case PresentationMsg.PresentationAction.ClosePresentation:
					// Hides the window; the server ID in the message is not consulted here.
					this.Invoke(stopPresentationDelegate);
					break;
			};
		}
		public void ProcessApplicationMsg(MessageBase m)
		{
			ApplicationMsg msgApp = (ApplicationMsg) m;
			switch (msgApp.Action)
			{
				case ApplicationMsg.ApplicationAction.AppClose:
					// The message loop ends once this handler returns and the loop condition is
					// checked again.
					quit = 1;
					break;
				default:
					break;
			}
		}

		public void ProcessDataManipulationMsg(MessageBase m)
		{
		}
		public void ProcessServerMsg(MessageBase m)
		{
			ServerMsg msgServer = (ServerMsg) m;
			switch (msgServer.Action)
			{ 
				case ServerMsg.ServerMsgAction.SwitchCurrentServer:
					// currentContext changes even for a presentation that is not ready.
					currentContext = contexts[msgServer.serverID];
					// Only a ready presentation triggers a repaint, since an unloaded one has no
					// slide to draw.
					if (contexts[msgServer.serverID].PresentationReady)
					{
						msg = msgServer;
						Invoke(changePresentationDelegate);
					}
					break;
			};
		}
		#endregion MessageProcessors
		#endregion

		#region Context Menus funcionality
		private void menuChangePen_Click(object sender, System.EventArgs e)
		{
			ProcessFunctionality(OptionsData.Functions.Color, null);
		}

		private void menuChangeTypeDraw_Click(object sender, System.EventArgs e)
		{
			ProcessFunctionality(OptionsData.Functions.DrawingType, null);
		}



		private void menuSwitchPresentations_Click(object sender, System.EventArgs e)
		{
			ProcessFunctionality(OptionsData.Functions.Color, null);
		}

		private void menuDeleteDraw_Click(object sender, System.EventArgs e)
		{
			ProcessFunctionality(OptionsData.Functions.Delete, currentContext.slideIndex);
		}

		/// <summary>
		/// Marks the chosen item checked and leaves the switch itself to the controller.
		/// </summary>
		private void item_Click(object sender, System.EventArgs e)
		{
			foreach (PresentationMenuItem item in menuSwitchPresentations.MenuItems)
			{
				item.Checked = false;
			}
			((PresentationMenuItem) sender).Checked = true;
			control.SwitchCurrentServer(((PresentationMenuItem)sender).serverIndex);
		}
		#endregion Context Menus

		/// <summary>
		/// Parameterless, so the same delegate can be called directly or passed to Invoke.
		/// </summary>
		public delegate void OnSlideChange();
	}
}
