/*
 * Main window of a server that prepares PowerPoint files for handheld clients and then drives a
 * live slide show for them. The constructor loads the XML settings, lists the .ppt files of the
 * chosen folder and starts the server. RescanDirectory fills two lists, the source files and the
 * converted ones; a conversion is ticked only if the date saved with it matches the file's last
 * write time. Convert runs the analysis form on its own thread, and UpdateProgressBar and Invoke
 * carry its progress and results back to the window. StartServer's Select loop accepts sockets and
 * hands each one to a ClientHandler, kept in clientContainer. InitializePresentation opens
 * PowerPoint through COM and subscribes to its slide show events, which are relayed to every
 * client with BroadcastMessage.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Data;
using System.Runtime.InteropServices;
using System.IO;
using System.Threading;
using System.Net.Sockets;
using System.Net;
using log4net;
using log4net.Appender;

namespace PresentationServer
{
	/// <summary>
	/// One form holds the UI, the settings, the TCP server and the PowerPoint automation, so its
	/// fields are shared by the UI thread, the server thread and the analysis thread.
	/// </summary>
	public class mainForm : System.Windows.Forms.Form
	{
		internal const int countMsg = 4;

		// Progress Bar
		EventHandler progressBarIndicate;

		// Server
		private string HostName = "192.168.1.3";
		/// <summary>
		/// Set by the constructor to the user's application data folder; ConfigFileName starts with
		/// a backslash, so the two can be joined by plain concatenation into the settings file
		/// path.
		/// </summary>
		private string ConfigFilePath;
		private string ConfigFileName = "\\Sollevo.xml";

		/// <summary>
		/// Each finished conversion appends its output path here.
		/// </summary>
		private ArrayList arrDirs;
		// Presentation
		private Microsoft.Office.Interop.PowerPoint.SlideShowView view;

		/// <summary>
		/// The PowerPoint application, its event connection point and the cookie returned by Advise
		/// are created together in InitializePresentation and cleared together in
		/// ClearComPresentation, which needs the cookie to Unadvise.
		/// </summary>
		private Microsoft.Office.Interop.PowerPoint.Application ppApp1 = null;
		private System.Runtime.InteropServices.UCOMIConnectionPoint m_oConnectionPoint = null;
		private System.Runtime.InteropServices.UCOMIConnectionPointContainer oConnPointContainer = null;
		private int m_Cookie;
		private System.Guid guid;
		private Microsoft.Office.Interop.PowerPoint._Presentation pres;
		// Config
		internal DataSet dsConfig;
        /// <summary>
        /// Filled from the Users table by CheckConfigFile and written back by SaveConfig; FindUser
        /// and the disconnect handler search it by name.
        /// </summary>
        internal ArrayList arrUsers = new ArrayList();

		// in GUI Drawing
		internal struct DrawData
		{
			internal int slide;
			internal int id_d;
			internal int xStart;
			internal	int yStart;
			internal int xEnd ;
			internal int yEnd ;
			internal int sizePen;
			internal MyColor colorRGB ;
		}
		internal struct MyColor
		{
			internal byte R ;
			internal byte G ;
			internal byte B	;

		}

		internal DrawData[] drawData = new DrawData[10];
		private int maxSlides = 0;
		/// <summary>
		/// One-based like PowerPoint's slide numbers, because it is passed straight to
		/// View.GotoSlide and compared with CurrentShowPosition.
		/// </summary>
		internal int currentSlide = 1;
		internal string activePresentation = string.Empty;

		// Flags
		internal bool ViewStarted = false;
		/// <summary>
		/// Both the start/stop toggle and the server thread's loop condition read this flag.
		/// </summary>
		private bool isStarted = false;
		/// <summary>
		/// SlideShowEnd sets IsPresentationFailed only while IsPresentationStarted is true, and
		/// buttonRestartPresent_Click needs both flags set before it restarts.
		/// </summary>
		internal bool IsPresentationStarted = false;
		internal bool IsPresentationFailed = false;
		internal bool IsDrawingOn = false;

		// Threads
		ClientHandler data;
		internal DrawOnScreen.formDrawing formDrawing;
		SlideShowInfo.AnalysysForm formAnalysis;

		private string filePath;
		private string fileName;
		/// <summary>
		/// Static, so the analysis thread and other classes see the same output path and
		/// presentation folder as the UI.
		/// </summary>
		internal static string selectedForDownloadFull ;
		/// <summary>
		/// The folder in which RescanDirectory lists files, the analysis looks for its input and
		/// Delete presentation removes output folders.
		/// </summary>
		internal static string dir;
		internal FileInfo[] files;

		DataTable tabl = new DataTable();
		private int countSlides = 0;

		private int progressValue = 0;
		private int countAnims = 0;

		// Listener 
		private IPHostEntry ipHost;
		Socket serverSocket = null;
		private TcpListener listener;
		/// <summary>
		/// Keys are client sockets and values their ClientHandler. The server thread adds entries,
		/// and BroadcastMessage walks every value to send a message.
		/// </summary>
		internal Hashtable clientContainer = new Hashtable();
		IDictionaryEnumerator en;
		/// <summary>
		/// The list Select waits on, with the listening socket always first. Select removes sockets
		/// that are not ready from the lists it is given, so the loop works on clones and this list
		/// stays whole.
		/// </summary>
		private ArrayList roClientList;

		// Inteface Container
		Hashtable interfaceContainer;

		// Threads
		Thread serverThread;
		Thread drawingThread;
		Thread analysisThread;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListBox listBoxPresentation;
		private System.Windows.Forms.Label labelPresentation;
		private System.Windows.Forms.Label labelPrepared;
		private System.Data.DataRow row;
		internal formOptions formOptions;
		private System.Windows.Forms.GroupBox groupBoxLists;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.PictureBox pictureBox3;
		private System.Windows.Forms.StatusBar statusBar1;
		internal System.Windows.Forms.StatusBarPanel statusBarPanel1;
		internal System.Windows.Forms.StatusBarPanel statusBarPanel2;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		internal System.Windows.Forms.CheckedListBox checkedListBoxGenerated;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemExit;
		private System.Windows.Forms.MenuItem menuItemNetwork;
		private System.Windows.Forms.MenuItem menuItemPresentation;
		private System.Windows.Forms.MenuItem menuItemOptMain;
		private System.Windows.Forms.MenuItem menuItemHelpFiles;
		private System.Windows.Forms.MenuItem menuItemAbout;
		private System.Windows.Forms.MenuItem menuItemOption;
		private System.Windows.Forms.MenuItem menuItemStartServer;
		private System.Windows.Forms.MenuItem menuItemDisconnectUser;
		private System.Windows.Forms.MenuItem menuItemAnalyse;
		private System.Windows.Forms.MenuItem menuItemSetDirectory;
		private System.Windows.Forms.MenuItem menuItemRescanDirectory;
		private System.Windows.Forms.MenuItem menuItemClearList;
		private ControlVault.MenuSuite.MenuEx menuEx1;
		private XPExplorerBar.TaskPane taskPane1;
		private XPExplorerBar.Expando expandoNetwork;
		private System.Windows.Forms.ComboBox comboBoxNetSelector;
		private XPExplorerBar.TaskItem taskItemStartServer;
		internal System.Windows.Forms.ComboBox comboBoxDisconnect;
		private XPExplorerBar.TaskItem taskItemDisconnectUser;
		private XPExplorerBar.Expando expandoPresentation;
		private XPExplorerBar.TaskItem taskItemAnalysis;
		private XPExplorerBar.TaskItem taskItemSetDirectory;
		private XPExplorerBar.TaskItem taskItemRescanDirectory;
		private XPExplorerBar.TaskItem taskItemClearList;
		private XPExplorerBar.Expando expandoOptions;
		private XPExplorerBar.Expando expandoHelp;
		private XPExplorerBar.TaskItem taskItemOptions;
		private XPExplorerBar.TaskItem taskItemHelpFiles;
		private XPExplorerBar.TaskItem taskItemAbout;
		private XPButton.XPButton buttonClearList;
		private XPButton.XPButton buttonRescanDirectory;
		private XPButton.XPButton buttonAnalysis;
		private XPButton.XPButton buttonExit;
		private XPButton.XPButton buttonOptions;
		private ControlVault.MenuSuite.VisualStudioMenuPainter visualStudioMenuPainter1;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Label labelPresentationFolder;
		private System.Windows.Forms.TextBox textBoxPresentationFolder;
		private XPButton.XPButton buttonChangeDir;
		private XPButton.XPButton buttonDeletePresentation;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.RadioButton radioButtonRes320;
		private System.Windows.Forms.RadioButton radioButtonRes240;
	
	
		/// <summary>
		/// The order matters: InitializeComponent must create comboBoxNetSelector before it is
		/// filled, and formOptions must exist before mainForm_Load, whose CheckConfigFile writes
		/// into formOptions.options.
		/// </summary>
		internal mainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			ConfigFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
			serverThread = new Thread(new ThreadStart(StartServer));
			// This thread is replaced before it is ever started, but mainForm_Closing reads
			// analysisThread.IsAlive without a null check, so the field must never be null.
			analysisThread = new Thread(new ThreadStart(StartAnalysisForm));
		
			formOptions = new formOptions(this);

			arrDirs = new ArrayList();

			// Seven Int32 columns; the constructor then creates one row shaped like them.
			tabl.Columns.Add("Slide",System.Type.GetType("System.Int32"));
			tabl.Columns.Add("Id", System.Type.GetType("System.Int32"));
			tabl.Columns.Add("xStart",System.Type.GetType("System.Int32"));
			tabl.Columns.Add("yStart", System.Type.GetType("System.Int32"));
			tabl.Columns.Add("xEnd", System.Type.GetType("System.Int32"));
			tabl.Columns.Add("yEnd", System.Type.GetType("System.Int32"));
			tabl.Columns.Add("colorRGB", System.Type.GetType("System.Int32"));

			row = tabl.NewRow();

			// Table 0 has no name and holds one settings row, whose columns CheckConfigFile and
			// SaveConfig read by position 0 to 3. Table 1 is Users.
			dsConfig = new DataSet();
			DataTable config= new DataTable();
			config.Columns.Add("workingDir", System.Type.GetType("System.String"));
			config.Columns.Add("UseSql", System.Type.GetType("System.Boolean"));
			config.Columns.Add("ShowDrawing", System.Type.GetType("System.Boolean"));
			config.Columns.Add("Port",  System.Type.GetType("System.Int32"));
			dsConfig.Tables.Add(config);


			config = new DataTable("Users");
			config.Columns.Add("UserName", System.Type.GetType("System.String"));
			dsConfig.Tables.Add(config);

			clientContainer = new Hashtable();
			// Index 0 stays "All Networks", which StartServer binds as 0.0.0.0. Every later index
			// is a local address that StartServer parses back from its string form.
			HostName = Dns.GetHostName();
			ipHost = Dns.GetHostByName(HostName);
			comboBoxNetSelector.Items.Add("All Networks");
			for(int i = 0; i < ipHost.AddressList.Length; i ++)
			{
				comboBoxNetSelector.Items.Add(ipHost.AddressList[i]);
			}
			// buttonStart_Click refuses to start while the index is negative, so preselecting 0
			// lets the automatic start at load bind to all interfaces.
			comboBoxNetSelector.SelectedIndex = 0;
			
			// Called here rather than from a Load event, so the settings are read and the server
			// is started before ShowDialog displays the window.
			mainForm_Load();
		}
		
		/// <summary>
		/// Handle updates of the progress bar.
		/// </summary>
		private void ProgressBarChange(object obj, EventArgs arg)
		{
			// Values above 100 are clamped because progressBar1 keeps the default Maximum of 100,
			// and setting Value past Maximum throws.
			if(progressValue > 100)
				progressValue = 100;

			progressBar1.Value = progressValue;
			progressBar1.Refresh();
		}

		/// <summary>
		/// With an existing settings file, it is read with its schema so the columns keep their
		/// types. Without one, a default settings row and one user are written first. In both cases
		/// row 0 is then copied into formOptions.options.
		/// </summary>
		internal void CheckConfigFile()
		{
			if(File.Exists(ConfigFilePath + ConfigFileName))
				dsConfig.ReadXml(ConfigFilePath + ConfigFileName, XmlReadMode.ReadSchema);
			else
			{
				// Values in column order: My Documents as the folder, UseSql false, ShowDrawings
				// true, port 9999.
				dsConfig.Tables[0].Rows.Add(new object [] {Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), false, true, 9999});
				dsConfig.Tables[1].Rows.Add(new object [] {"User1"});

				dsConfig.WriteXml(ConfigFilePath + ConfigFileName, XmlWriteMode.WriteSchema);
			}
			// These casts depend on the column types restored by ReadSchema; a file with no
			// settings row throws here.
			formOptions.options.PresentationDirectory = (string)dsConfig.Tables[0].Rows[0][0];
			formOptions.options.UseSqlServer = (bool)dsConfig.Tables[0].Rows[0][1];
			formOptions.options.ShowDrawings = (bool)dsConfig.Tables[0].Rows[0][2];
			formOptions.options.port = (int)dsConfig.Tables[0].Rows[0][3];

			// Each stored user starts out disconnected with an empty third argument; connection
			// state is not kept in the file.
			foreach(DataRow row in dsConfig.Tables[1].Rows)
			{
				arrUsers.Add(new User(row["UserName"].ToString(), false, ""));
			}
		}

		/// <summary>
		/// Writes formOptions.options back into row 0 and rebuilds the Users table from arrUsers,
		/// so users removed in memory also leave the file. It relies on CheckConfigFile having made
		/// sure row 0 exists.
		/// </summary>
		internal void SaveConfig()
		{
			dsConfig.Tables[0].Rows[0][0] = formOptions.options.PresentationDirectory;
			dsConfig.Tables[0].Rows[0][1] = formOptions.options.UseSqlServer;
			dsConfig.Tables[0].Rows[0][2] = formOptions.options.ShowDrawings;
			dsConfig.Tables[0].Rows[0][3] = formOptions.options.port;
			dsConfig.Tables[1].Rows.Clear();
			foreach(User user in arrUsers)
				dsConfig.Tables[1].Rows.Add(new Object[] {user.userName});
			dsConfig.WriteXml(ConfigFilePath + ConfigFileName, XmlWriteMode.WriteSchema);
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
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(mainForm));
			this.listBoxPresentation = new System.Windows.Forms.ListBox();
			this.labelPresentation = new System.Windows.Forms.Label();
			this.labelPrepared = new System.Windows.Forms.Label();
			this.groupBoxLists = new System.Windows.Forms.GroupBox();
			this.buttonDeletePresentation = new XPButton.XPButton();
			this.labelPresentationFolder = new System.Windows.Forms.Label();
			this.textBoxPresentationFolder = new System.Windows.Forms.TextBox();
			this.buttonChangeDir = new XPButton.XPButton();
			this.buttonClearList = new XPButton.XPButton();
			this.buttonRescanDirectory = new XPButton.XPButton();
			this.buttonAnalysis = new XPButton.XPButton();
			this.checkedListBoxGenerated = new System.Windows.Forms.CheckedListBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.buttonOptions = new XPButton.XPButton();
			this.buttonExit = new XPButton.XPButton();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.statusBarPanel1 = new System.Windows.Forms.StatusBarPanel();
			this.statusBarPanel2 = new System.Windows.Forms.StatusBarPanel();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.menuItemNetwork = new System.Windows.Forms.MenuItem();
			this.menuItemStartServer = new System.Windows.Forms.MenuItem();
			this.menuItemDisconnectUser = new System.Windows.Forms.MenuItem();
			this.menuItemPresentation = new System.Windows.Forms.MenuItem();
			this.menuItemAnalyse = new System.Windows.Forms.MenuItem();
			this.menuItemSetDirectory = new System.Windows.Forms.MenuItem();
			this.menuItemRescanDirectory = new System.Windows.Forms.MenuItem();
			this.menuItemClearList = new System.Windows.Forms.MenuItem();
			this.menuItemOptMain = new System.Windows.Forms.MenuItem();
			this.menuItemOption = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItemHelpFiles = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.menuEx1 = new ControlVault.MenuSuite.MenuEx(this.components);
			this.visualStudioMenuPainter1 = new ControlVault.MenuSuite.VisualStudioMenuPainter(this.components);
			this.taskPane1 = new XPExplorerBar.TaskPane();
			this.expandoNetwork = new XPExplorerBar.Expando();
			this.comboBoxNetSelector = new System.Windows.Forms.ComboBox();
			this.taskItemStartServer = new XPExplorerBar.TaskItem();
			this.comboBoxDisconnect = new System.Windows.Forms.ComboBox();
			this.taskItemDisconnectUser = new XPExplorerBar.TaskItem();
			this.label1 = new System.Windows.Forms.Label();
			this.expandoPresentation = new XPExplorerBar.Expando();
			this.taskItemAnalysis = new XPExplorerBar.TaskItem();
			this.taskItemSetDirectory = new XPExplorerBar.TaskItem();
			this.taskItemRescanDirectory = new XPExplorerBar.TaskItem();
			this.taskItemClearList = new XPExplorerBar.TaskItem();
			this.expandoOptions = new XPExplorerBar.Expando();
			this.taskItemOptions = new XPExplorerBar.TaskItem();
			this.expandoHelp = new XPExplorerBar.Expando();
			this.taskItemHelpFiles = new XPExplorerBar.TaskItem();
			this.taskItemAbout = new XPExplorerBar.TaskItem();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.radioButtonRes320 = new System.Windows.Forms.RadioButton();
			this.radioButtonRes240 = new System.Windows.Forms.RadioButton();
			this.groupBoxLists.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.taskPane1)).BeginInit();
			this.taskPane1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.expandoNetwork)).BeginInit();
			this.expandoNetwork.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.expandoPresentation)).BeginInit();
			this.expandoPresentation.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.expandoOptions)).BeginInit();
			this.expandoOptions.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.expandoHelp)).BeginInit();
			this.expandoHelp.SuspendLayout();
			this.SuspendLayout();
			// 
			// listBoxPresentation
			// 
			this.listBoxPresentation.BackColor = System.Drawing.Color.LightGoldenrodYellow;
			this.listBoxPresentation.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.listBoxPresentation.ItemHeight = 15;
			this.listBoxPresentation.Location = new System.Drawing.Point(8, 120);
			this.listBoxPresentation.Name = "listBoxPresentation";
			this.listBoxPresentation.Size = new System.Drawing.Size(208, 214);
			this.listBoxPresentation.TabIndex = 1;
			this.listBoxPresentation.DoubleClick += new System.EventHandler(this.listBoxPresentation_DoubleClick);
			// 
			// labelPresentation
			// 
			this.labelPresentation.Location = new System.Drawing.Point(48, 72);
			this.labelPresentation.Name = "labelPresentation";
			this.labelPresentation.Size = new System.Drawing.Size(136, 32);
			this.labelPresentation.TabIndex = 32;
			this.labelPresentation.Text = "Available PowerPoint presentation";
			this.labelPresentation.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelPrepared
			// 
			this.labelPrepared.Location = new System.Drawing.Point(296, 80);
			this.labelPrepared.Name = "labelPrepared";
			this.labelPrepared.Size = new System.Drawing.Size(136, 32);
			this.labelPrepared.TabIndex = 33;
			this.labelPrepared.Text = "Generated pesentation for PocketPC";
			// 
			// groupBoxLists
			// 
			this.groupBoxLists.BackColor = System.Drawing.SystemColors.ControlLight;
			this.groupBoxLists.Controls.Add(this.radioButtonRes240);
			this.groupBoxLists.Controls.Add(this.radioButtonRes320);
			this.groupBoxLists.Controls.Add(this.buttonDeletePresentation);
			this.groupBoxLists.Controls.Add(this.labelPresentationFolder);
			this.groupBoxLists.Controls.Add(this.textBoxPresentationFolder);
			this.groupBoxLists.Controls.Add(this.buttonChangeDir);
			this.groupBoxLists.Controls.Add(this.buttonClearList);
			this.groupBoxLists.Controls.Add(this.buttonRescanDirectory);
			this.groupBoxLists.Controls.Add(this.buttonAnalysis);
			this.groupBoxLists.Controls.Add(this.checkedListBoxGenerated);
			this.groupBoxLists.Controls.Add(this.listBoxPresentation);
			this.groupBoxLists.Controls.Add(this.labelPrepared);
			this.groupBoxLists.Controls.Add(this.labelPresentation);
			this.groupBoxLists.Controls.Add(this.pictureBox1);
			this.groupBoxLists.Controls.Add(this.pictureBox3);
			this.groupBoxLists.Controls.Add(this.buttonOptions);
			this.groupBoxLists.Controls.Add(this.buttonExit);
			this.groupBoxLists.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.groupBoxLists.Location = new System.Drawing.Point(216, 0);
			this.groupBoxLists.Name = "groupBoxLists";
			this.groupBoxLists.Size = new System.Drawing.Size(464, 400);
			this.groupBoxLists.TabIndex = 41;
			this.groupBoxLists.TabStop = false;
			this.groupBoxLists.Text = "Presentations";
			// 
			// buttonDeletePresentation
			// 
			this.buttonDeletePresentation.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.buttonDeletePresentation.BtnShape = XPButton.emunType.BtnShape.Rectangle;
			this.buttonDeletePresentation.BtnStyle = XPButton.emunType.XPStyle.Default;
			this.buttonDeletePresentation.Location = new System.Drawing.Point(328, 344);
			this.buttonDeletePresentation.Name = "buttonDeletePresentation";
			this.buttonDeletePresentation.Size = new System.Drawing.Size(128, 24);
			this.buttonDeletePresentation.TabIndex = 5;
			this.buttonDeletePresentation.Text = "Delete presentation";
			this.buttonDeletePresentation.Click += new System.EventHandler(this.buttonDeletePresentation_Click);
			// 
			// labelPresentationFolder
			// 
			this.labelPresentationFolder.Location = new System.Drawing.Point(8, 24);
			this.labelPresentationFolder.Name = "labelPresentationFolder";
			this.labelPresentationFolder.Size = new System.Drawing.Size(160, 16);
			this.labelPresentationFolder.TabIndex = 54;
			this.labelPresentationFolder.Text = "Presentation Folder";
			// 
			// textBoxPresentationFolder
			// 
			this.textBoxPresentationFolder.Location = new System.Drawing.Point(8, 40);
			this.textBoxPresentationFolder.Name = "textBoxPresentationFolder";
			this.textBoxPresentationFolder.ReadOnly = true;
			this.textBoxPresentationFolder.Size = new System.Drawing.Size(336, 21);
			this.textBoxPresentationFolder.TabIndex = 53;
			this.textBoxPresentationFolder.TabStop = false;
			this.textBoxPresentationFolder.Text = "";
			// 
			// buttonChangeDir
			// 
			this.buttonChangeDir.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.buttonChangeDir.BtnShape = XPButton.emunType.BtnShape.Rectangle;
			this.buttonChangeDir.BtnStyle = XPButton.emunType.XPStyle.Default;
			this.buttonChangeDir.Location = new System.Drawing.Point(352, 38);
			this.buttonChangeDir.Name = "buttonChangeDir";
			this.buttonChangeDir.Size = new System.Drawing.Size(104, 24);
			this.buttonChangeDir.TabIndex = 0;
			this.buttonChangeDir.Text = "Open Folder";
			this.buttonChangeDir.Click += new System.EventHandler(this.buttonChangeDir_Click_1);
			// 
			// buttonClearList
			// 
			this.buttonClearList.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.buttonClearList.BtnShape = XPButton.emunType.BtnShape.Rectangle;
			this.buttonClearList.BtnStyle = XPButton.emunType.XPStyle.Default;
			this.buttonClearList.Location = new System.Drawing.Point(328, 368);
			this.buttonClearList.Name = "buttonClearList";
			this.buttonClearList.Size = new System.Drawing.Size(128, 24);
			this.buttonClearList.TabIndex = 6;
			this.buttonClearList.Text = "Clear List";
			this.buttonClearList.Click += new System.EventHandler(this.buttonClearList1_Click);
			// 
			// buttonRescanDirectory
			// 
			this.buttonRescanDirectory.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.buttonRescanDirectory.BtnShape = XPButton.emunType.BtnShape.Rectangle;
			this.buttonRescanDirectory.BtnStyle = XPButton.emunType.XPStyle.Default;
			this.buttonRescanDirectory.Location = new System.Drawing.Point(8, 344);
			this.buttonRescanDirectory.Name = "buttonRescanDirectory";
			this.buttonRescanDirectory.Size = new System.Drawing.Size(104, 24);
			this.buttonRescanDirectory.TabIndex = 2;
			this.buttonRescanDirectory.Text = "Rescan Folder";
			this.buttonRescanDirectory.Click += new System.EventHandler(this.buttonRescanDirectory1_Click);
			// 
			// buttonAnalysis
			// 
			this.buttonAnalysis.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.buttonAnalysis.BtnShape = XPButton.emunType.BtnShape.Rectangle;
			this.buttonAnalysis.BtnStyle = XPButton.emunType.XPStyle.Default;
			this.buttonAnalysis.Location = new System.Drawing.Point(176, 344);
			this.buttonAnalysis.Name = "buttonAnalysis";
			this.buttonAnalysis.Size = new System.Drawing.Size(104, 24);
			this.buttonAnalysis.TabIndex = 3;
			this.buttonAnalysis.Text = "Convert";
			this.buttonAnalysis.Click += new System.EventHandler(this.buttonAnalysis1_Click);
			// 
			// checkedListBoxGenerated
			// 
			this.checkedListBoxGenerated.BackColor = System.Drawing.Color.LightGoldenrodYellow;
			this.checkedListBoxGenerated.Location = new System.Drawing.Point(240, 152);
			this.checkedListBoxGenerated.Name = "checkedListBoxGenerated";
			this.checkedListBoxGenerated.Size = new System.Drawing.Size(216, 180);
			this.checkedListBoxGenerated.Sorted = true;
			this.checkedListBoxGenerated.TabIndex = 4;
			this.checkedListBoxGenerated.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxGenerated_ItemCheck);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(10, 72);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(32, 32);
			this.pictureBox1.TabIndex = 43;
			this.pictureBox1.TabStop = false;
			// 
			// pictureBox3
			// 
			this.pictureBox3.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox3.BackgroundImage")));
			this.pictureBox3.Location = new System.Drawing.Point(240, 72);
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.Size = new System.Drawing.Size(44, 53);
			this.pictureBox3.TabIndex = 44;
			this.pictureBox3.TabStop = false;
			// 
			// buttonOptions
			// 
			this.buttonOptions.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.buttonOptions.BtnShape = XPButton.emunType.BtnShape.Rectangle;
			this.buttonOptions.BtnStyle = XPButton.emunType.XPStyle.Default;
			this.buttonOptions.Location = new System.Drawing.Point(184, 304);
			this.buttonOptions.Name = "buttonOptions";
			this.buttonOptions.Size = new System.Drawing.Size(96, 23);
			this.buttonOptions.TabIndex = 48;
			this.buttonOptions.Text = "Options";
			this.buttonOptions.Visible = false;
			this.buttonOptions.Click += new System.EventHandler(this.buttonOptions1_Click);
			// 
			// buttonExit
			// 
			this.buttonExit.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.buttonExit.BtnShape = XPButton.emunType.BtnShape.Rectangle;
			this.buttonExit.BtnStyle = XPButton.emunType.XPStyle.Default;
			this.buttonExit.Location = new System.Drawing.Point(184, 312);
			this.buttonExit.Name = "buttonExit";
			this.buttonExit.Size = new System.Drawing.Size(96, 23);
			this.buttonExit.TabIndex = 47;
			this.buttonExit.Text = "Exit";
			this.buttonExit.Visible = false;
			this.buttonExit.Click += new System.EventHandler(this.buttonExit1_Click);
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 435);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						  this.statusBarPanel1,
																						  this.statusBarPanel2});
			this.statusBar1.ShowPanels = true;
			this.statusBar1.Size = new System.Drawing.Size(682, 24);
			this.statusBar1.SizingGrip = false;
			this.statusBar1.TabIndex = 45;
			this.statusBarPanel1.Text = "Server is stopped";
			this.statusBarPanel1.Width = 300;
			this.statusBarPanel2.Width = 380;
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItemFile,
																					  this.menuItemNetwork,
																					  this.menuItemPresentation,
																					  this.menuItemOptMain,
																					  this.menuItemHelp});
			// 
			// menuItemFile
			// 
			this.menuEx1.SetImageIndex(this.menuItemFile, -1);
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemExit});
			this.menuItemFile.OwnerDraw = true;
			this.menuItemFile.Text = "File";
			// 
			// menuItemExit
			// 
			this.menuEx1.SetImageIndex(this.menuItemExit, -1);
			this.menuItemExit.Index = 0;
			this.menuItemExit.OwnerDraw = true;
			this.menuItemExit.Text = "Exit";
			this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
			// 
			// menuItemNetwork
			// 
			this.menuEx1.SetImageIndex(this.menuItemNetwork, -1);
			this.menuItemNetwork.Index = 1;
			this.menuItemNetwork.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							 this.menuItemStartServer,
																							 this.menuItemDisconnectUser});
			this.menuItemNetwork.OwnerDraw = true;
			this.menuItemNetwork.Text = "Network";
			// 
			// menuItemStartServer
			// 
			this.menuEx1.SetImageIndex(this.menuItemStartServer, -1);
			this.menuItemStartServer.Index = 0;
			this.menuItemStartServer.OwnerDraw = true;
			this.menuItemStartServer.Text = "Start Server";
			this.menuItemStartServer.Click += new System.EventHandler(this.menuItemStartServer_Click);
			// 
			// menuItemDisconnectUser
			// 
			this.menuEx1.SetImageIndex(this.menuItemDisconnectUser, -1);
			this.menuItemDisconnectUser.Index = 1;
			this.menuItemDisconnectUser.OwnerDraw = true;
			this.menuItemDisconnectUser.Text = "Disconnect user";
			this.menuItemDisconnectUser.Click += new System.EventHandler(this.menuItemDisconnectUser_Click);
			// 
			// menuItemPresentation
			// 
			this.menuEx1.SetImageIndex(this.menuItemPresentation, -1);
			this.menuItemPresentation.Index = 2;
			this.menuItemPresentation.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								this.menuItemAnalyse,
																								this.menuItemSetDirectory,
																								this.menuItemRescanDirectory,
																								this.menuItemClearList});
			this.menuItemPresentation.OwnerDraw = true;
			this.menuItemPresentation.Text = "Presentation";
			// 
			// menuItemAnalyse
			// 
			this.menuEx1.SetImageIndex(this.menuItemAnalyse, -1);
			this.menuItemAnalyse.Index = 0;
			this.menuItemAnalyse.OwnerDraw = true;
			this.menuItemAnalyse.Text = "Convert";
			this.menuItemAnalyse.Click += new System.EventHandler(this.menuItemAnalyse_Click);
			// 
			// menuItemSetDirectory
			// 
			this.menuEx1.SetImageIndex(this.menuItemSetDirectory, -1);
			this.menuItemSetDirectory.Index = 1;
			this.menuItemSetDirectory.OwnerDraw = true;
			this.menuItemSetDirectory.Text = "Open Folder";
			this.menuItemSetDirectory.Click += new System.EventHandler(this.menuItemSetDirectory_Click);
			// 
			// menuItemRescanDirectory
			// 
			this.menuEx1.SetImageIndex(this.menuItemRescanDirectory, -1);
			this.menuItemRescanDirectory.Index = 2;
			this.menuItemRescanDirectory.OwnerDraw = true;
			this.menuItemRescanDirectory.Text = "Rescan Directory";
			this.menuItemRescanDirectory.Click += new System.EventHandler(this.menuItemRescanDirectory_Click);
			// 
			// menuItemClearList
			// 
			this.menuEx1.SetImageIndex(this.menuItemClearList, -1);
			this.menuItemClearList.Index = 3;
			this.menuItemClearList.OwnerDraw = true;
			this.menuItemClearList.Text = "Clear List";
			this.menuItemClearList.Click += new System.EventHandler(this.menuItemClearList_Click);
			// 
			// menuItemOptMain
			// 
			this.menuEx1.SetImageIndex(this.menuItemOptMain, -1);
			this.menuItemOptMain.Index = 3;
			this.menuItemOptMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.menuItemOption});
			this.menuItemOptMain.OwnerDraw = true;
			this.menuItemOptMain.Text = "Options";
			// 
			// menuItemOption
			// 
			this.menuEx1.SetImageIndex(this.menuItemOption, -1);
			this.menuItemOption.Index = 0;
			this.menuItemOption.OwnerDraw = true;
			this.menuItemOption.Text = "Users and Options";
			this.menuItemOption.Click += new System.EventHandler(this.menuItemOption_Click);
			// 
			// menuItemHelp
			// 
			this.menuEx1.SetImageIndex(this.menuItemHelp, -1);
			this.menuItemHelp.Index = 4;
			this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItemHelpFiles,
																					  this.menuItemAbout});
			this.menuItemHelp.OwnerDraw = true;
			this.menuItemHelp.Text = "Help";
			// 
			// menuItemHelpFiles
			// 
			this.menuEx1.SetImageIndex(this.menuItemHelpFiles, -1);
			this.menuItemHelpFiles.Index = 0;
			this.menuItemHelpFiles.OwnerDraw = true;
			this.menuItemHelpFiles.Text = "Online Help";
			this.menuItemHelpFiles.Click += new System.EventHandler(this.menuItemHelpFiles_Click);
			// 
			// menuItemAbout
			// 
			this.menuEx1.SetImageIndex(this.menuItemAbout, -1);
			this.menuItemAbout.Index = 1;
			this.menuItemAbout.OwnerDraw = true;
			this.menuItemAbout.Text = "About";
			this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
			// 
			// menuEx1
			// 
			this.menuEx1.MenuPainter = this.visualStudioMenuPainter1;
			// 
			// taskPane1
			// 
			this.taskPane1.AutoScrollMargin = new System.Drawing.Size(12, 12);
			this.taskPane1.Dock = System.Windows.Forms.DockStyle.Left;
			this.taskPane1.Expandos.AddRange(new XPExplorerBar.Expando[] {
																			 this.expandoNetwork,
																			 this.expandoPresentation,
																			 this.expandoOptions,
																			 this.expandoHelp});
			this.taskPane1.Location = new System.Drawing.Point(0, 0);
			this.taskPane1.Name = "taskPane1";
			this.taskPane1.Size = new System.Drawing.Size(210, 435);
			this.taskPane1.TabIndex = 46;
			this.taskPane1.Text = "taskPane1";
			// 
			// expandoNetwork
			// 
			this.expandoNetwork.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.expandoNetwork.ExpandedHeight = 142;
			this.expandoNetwork.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.expandoNetwork.Items.AddRange(new System.Windows.Forms.Control[] {
																					  this.comboBoxNetSelector,
																					  this.taskItemStartServer,
																					  this.comboBoxDisconnect,
																					  this.taskItemDisconnectUser,
																					  this.label1});
			this.expandoNetwork.Location = new System.Drawing.Point(12, 12);
			this.expandoNetwork.Name = "expandoNetwork";
			this.expandoNetwork.Size = new System.Drawing.Size(186, 142);
			this.expandoNetwork.TabIndex = 0;
			this.expandoNetwork.TabStop = false;
			this.expandoNetwork.Text = "Network Options";
			// 
			// comboBoxNetSelector
			// 
			this.comboBoxNetSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxNetSelector.Location = new System.Drawing.Point(16, 48);
			this.comboBoxNetSelector.Name = "comboBoxNetSelector";
			this.comboBoxNetSelector.Size = new System.Drawing.Size(152, 21);
			this.comboBoxNetSelector.TabIndex = 27;
			this.comboBoxNetSelector.TabStop = false;
			// 
			// taskItemStartServer
			// 
			this.taskItemStartServer.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.taskItemStartServer.BackColor = System.Drawing.Color.Transparent;
			this.taskItemStartServer.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.taskItemStartServer.Image = null;
			this.taskItemStartServer.Location = new System.Drawing.Point(16, 72);
			this.taskItemStartServer.Name = "taskItemStartServer";
			this.taskItemStartServer.TabIndex = 28;
			this.taskItemStartServer.TabStop = false;
			this.taskItemStartServer.Text = "Start Server";
			this.taskItemStartServer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.taskItemStartServer.Click += new System.EventHandler(this.taskItemStartServer_Click);
			// 
			// comboBoxDisconnect
			// 
			this.comboBoxDisconnect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDisconnect.Location = new System.Drawing.Point(16, 96);
			this.comboBoxDisconnect.Name = "comboBoxDisconnect";
			this.comboBoxDisconnect.Size = new System.Drawing.Size(152, 21);
			this.comboBoxDisconnect.TabIndex = 29;
			this.comboBoxDisconnect.TabStop = false;
			// 
			// taskItemDisconnectUser
			// 
			this.taskItemDisconnectUser.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.taskItemDisconnectUser.BackColor = System.Drawing.Color.Transparent;
			this.taskItemDisconnectUser.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.taskItemDisconnectUser.Image = null;
			this.taskItemDisconnectUser.Location = new System.Drawing.Point(16, 120);
			this.taskItemDisconnectUser.Name = "taskItemDisconnectUser";
			this.taskItemDisconnectUser.TabIndex = 30;
			this.taskItemDisconnectUser.TabStop = false;
			this.taskItemDisconnectUser.Text = "Disconnect User";
			this.taskItemDisconnectUser.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.taskItemDisconnectUser.Click += new System.EventHandler(this.taskItemDisconnectUser_Click);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 9.75F);
			this.label1.Location = new System.Drawing.Point(16, 26);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 16);
			this.label1.TabIndex = 31;
			this.label1.Text = "Choose Network";
			// 
			// expandoPresentation
			// 
			this.expandoPresentation.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.expandoPresentation.ExpandedHeight = 105;
			this.expandoPresentation.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.expandoPresentation.Items.AddRange(new System.Windows.Forms.Control[] {
																						   this.taskItemAnalysis,
																						   this.taskItemSetDirectory,
																						   this.taskItemRescanDirectory,
																						   this.taskItemClearList});
			this.expandoPresentation.Location = new System.Drawing.Point(12, 166);
			this.expandoPresentation.Name = "expandoPresentation";
			this.expandoPresentation.Size = new System.Drawing.Size(186, 105);
			this.expandoPresentation.TabIndex = 1;
			this.expandoPresentation.TabStop = false;
			this.expandoPresentation.Text = "Presentation";
			// 
			// taskItemAnalysis
			// 
			this.taskItemAnalysis.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.taskItemAnalysis.BackColor = System.Drawing.Color.Transparent;
			this.taskItemAnalysis.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.taskItemAnalysis.Image = null;
			this.taskItemAnalysis.Location = new System.Drawing.Point(12, 32);
			this.taskItemAnalysis.Name = "taskItemAnalysis";
			this.taskItemAnalysis.TabIndex = 29;
			this.taskItemAnalysis.TabStop = false;
			this.taskItemAnalysis.Text = "Convert";
			this.taskItemAnalysis.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.taskItemAnalysis.Click += new System.EventHandler(this.taskItemAnalysis_Click);
			// 
			// taskItemSetDirectory
			// 
			this.taskItemSetDirectory.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.taskItemSetDirectory.BackColor = System.Drawing.Color.Transparent;
			this.taskItemSetDirectory.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.taskItemSetDirectory.Image = null;
			this.taskItemSetDirectory.Location = new System.Drawing.Point(12, 48);
			this.taskItemSetDirectory.Name = "taskItemSetDirectory";
			this.taskItemSetDirectory.TabIndex = 30;
			this.taskItemSetDirectory.TabStop = false;
			this.taskItemSetDirectory.Text = "Open Folder";
			this.taskItemSetDirectory.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.taskItemSetDirectory.Click += new System.EventHandler(this.taskItemSetDirectory_Click);
			// 
			// taskItemRescanDirectory
			// 
			this.taskItemRescanDirectory.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.taskItemRescanDirectory.BackColor = System.Drawing.Color.Transparent;
			this.taskItemRescanDirectory.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.taskItemRescanDirectory.Image = null;
			this.taskItemRescanDirectory.Location = new System.Drawing.Point(12, 64);
			this.taskItemRescanDirectory.Name = "taskItemRescanDirectory";
			this.taskItemRescanDirectory.TabIndex = 31;
			this.taskItemRescanDirectory.TabStop = false;
			this.taskItemRescanDirectory.Text = "Rescan Directory";
			this.taskItemRescanDirectory.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.taskItemRescanDirectory.Click += new System.EventHandler(this.taskItemRescanDirectory_Click);
			// 
			// taskItemClearList
			// 
			this.taskItemClearList.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.taskItemClearList.BackColor = System.Drawing.Color.Transparent;
			this.taskItemClearList.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.taskItemClearList.Image = null;
			this.taskItemClearList.Location = new System.Drawing.Point(12, 80);
			this.taskItemClearList.Name = "taskItemClearList";
			this.taskItemClearList.TabIndex = 32;
			this.taskItemClearList.TabStop = false;
			this.taskItemClearList.Text = "Clear List";
			this.taskItemClearList.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.taskItemClearList.Click += new System.EventHandler(this.taskItemClearList_Click);
			// 
			// expandoOptions
			// 
			this.expandoOptions.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.expandoOptions.ExpandedHeight = 50;
			this.expandoOptions.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.expandoOptions.Items.AddRange(new System.Windows.Forms.Control[] {
																					  this.taskItemOptions});
			this.expandoOptions.Location = new System.Drawing.Point(12, 283);
			this.expandoOptions.Name = "expandoOptions";
			this.expandoOptions.Size = new System.Drawing.Size(186, 50);
			this.expandoOptions.TabIndex = 2;
			this.expandoOptions.TabStop = false;
			this.expandoOptions.Text = "Users and options";
			// 
			// taskItemOptions
			// 
			this.taskItemOptions.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.taskItemOptions.BackColor = System.Drawing.Color.Transparent;
			this.taskItemOptions.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.taskItemOptions.Image = null;
			this.taskItemOptions.Location = new System.Drawing.Point(12, 24);
			this.taskItemOptions.Name = "taskItemOptions";
			this.taskItemOptions.TabIndex = 33;
			this.taskItemOptions.TabStop = false;
			this.taskItemOptions.Text = "Users and Options";
			this.taskItemOptions.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.taskItemOptions.Click += new System.EventHandler(this.taskItemOptions_Click);
			// 
			// expandoHelp
			// 
			this.expandoHelp.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.expandoHelp.ExpandedHeight = 70;
			this.expandoHelp.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.expandoHelp.Items.AddRange(new System.Windows.Forms.Control[] {
																				   this.taskItemHelpFiles,
																				   this.taskItemAbout});
			this.expandoHelp.Location = new System.Drawing.Point(12, 345);
			this.expandoHelp.Name = "expandoHelp";
			this.expandoHelp.Size = new System.Drawing.Size(186, 70);
			this.expandoHelp.TabIndex = 3;
			this.expandoHelp.TabStop = false;
			this.expandoHelp.Text = "Help";
			// 
			// taskItemHelpFiles
			// 
			this.taskItemHelpFiles.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.taskItemHelpFiles.BackColor = System.Drawing.Color.Transparent;
			this.taskItemHelpFiles.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.taskItemHelpFiles.Image = null;
			this.taskItemHelpFiles.Location = new System.Drawing.Point(12, 32);
			this.taskItemHelpFiles.Name = "taskItemHelpFiles";
			this.taskItemHelpFiles.TabIndex = 33;
			this.taskItemHelpFiles.TabStop = false;
			this.taskItemHelpFiles.Text = "Help Files";
			this.taskItemHelpFiles.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.taskItemHelpFiles.Click += new System.EventHandler(this.menuItemHelpFiles_Click);
			// 
			// taskItemAbout
			// 
			this.taskItemAbout.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.taskItemAbout.BackColor = System.Drawing.Color.Transparent;
			this.taskItemAbout.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.taskItemAbout.Image = null;
			this.taskItemAbout.Location = new System.Drawing.Point(12, 48);
			this.taskItemAbout.Name = "taskItemAbout";
			this.taskItemAbout.TabIndex = 34;
			this.taskItemAbout.TabStop = false;
			this.taskItemAbout.Text = "About";
			this.taskItemAbout.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.taskItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(216, 408);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(456, 23);
			this.progressBar1.TabIndex = 49;
			// 
			// radioButtonRes320
			// 
			this.radioButtonRes320.Checked = true;
			this.radioButtonRes320.Location = new System.Drawing.Point(240, 128);
			this.radioButtonRes320.Name = "radioButtonRes320";
			this.radioButtonRes320.TabIndex = 55;
			this.radioButtonRes320.TabStop = true;
			this.radioButtonRes320.Text = "320x240";
			// 
			// radioButtonRes240
			// 
			this.radioButtonRes240.Location = new System.Drawing.Point(344, 128);
			this.radioButtonRes240.Name = "radioButtonRes240";
			this.radioButtonRes240.TabIndex = 56;
			this.radioButtonRes240.Text = "240x240";
			// 
			// mainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(682, 459);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.taskPane1);
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this.groupBoxLists);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Menu = this.mainMenu1;
			this.Name = "mainForm";
			this.Text = "Presentation server";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.mainForm_Closing);
			this.groupBoxLists.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.taskPane1)).EndInit();
			this.taskPane1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.expandoNetwork)).EndInit();
			this.expandoNetwork.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.expandoPresentation)).EndInit();
			this.expandoPresentation.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.expandoOptions)).EndInit();
			this.expandoOptions.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.expandoHelp)).EndInit();
			this.expandoHelp.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			ILog log = LogManager.GetLogger("ExceptionLogger");

			// Naming the thread lets log entries tell the UI thread apart from the server and
			// analysis threads.
			Thread.CurrentThread.Name = "Main UI thread";
			// Exceptions that escape UI event handlers go to DumpException.
			Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

			mainForm formServer = new mainForm();

			// ShowDialog runs the message loop here in place of Application.Run and returns once
			// the form closes.
			formServer.ShowDialog();
		}

		/// <summary>
		/// Every catch block in this class ends up here, writing the exception to the log4net
		/// logger named ExceptionLogger.
		/// </summary>
		internal static void DumpException(Exception x)
		{
			ILog log = LogManager.GetLogger("ExceptionLogger");
			log.Error("Exception generated", x);
		}

		/// <summary>
		/// Toggles the server: stops it if it is running, otherwise starts it. The arguments are
		/// never read, so the menu and task items call it with nulls.
		/// </summary>
		private void buttonStart_Click(object sender, System.EventArgs e)
		{

			if(comboBoxNetSelector.SelectedIndex >= 0)
			{
				if(isStarted)
				{
					Stop();
					return;
				}
				Start();
			}
			else
			{
				MessageBox.Show("You must choose network connection from combobox!");
			}


		}

		/// <summary>
		/// A new Thread is built on each start because a finished Thread cannot be started again.
		/// As a background thread it does not keep the process alive after the window closes.
		/// </summary>
		private void Start()
		{
			
			serverThread = new Thread(new ThreadStart(StartServer));
			serverThread.Priority = ThreadPriority.Normal;
			serverThread.Name = "Server Thread";
			serverThread.IsBackground = true;
			// Set before the thread starts, whose loop runs only while it is set.
			isStarted = true;
			serverThread.Start();
			taskItemStartServer.Text = "Stop Server";
			menuItemStartServer.Text = "Stop Server";

		}

		/// <summary>
		/// Reached from the UI thread and also from StartServer's catch on the server thread. It
		/// marks every user disconnected, resets the captions and closes the listening socket,
		/// which ends the Select loop.
		/// </summary>
		private void Stop()
		{
			try
			{
				foreach(User user in arrUsers)
					user.IsConnected = false;

				if(listener != null)
					listener.Stop();
			
				taskItemStartServer.Text = "Start Server";
				menuItemStartServer.Text = "Start Server";
				isStarted = false;
				statusBarPanel1.Text = "Server is stopped";

				// From the server thread itself, its loop ends on its own once the socket is closed.
				if(serverThread != null && serverThread.IsAlive && serverThread != Thread.CurrentThread)
					serverThread.Abort();

				serverSocket.Close();
				serverSocket = null;
			}
			catch(Exception x)
			{
				DumpException(x);
			}
		}

		internal static uint IPAddressToLong(string IPAddr)
		{
			IPAddress theIP = IPAddress.Parse(IPAddr);
			byte[] bArr = theIP.GetAddressBytes();
			uint ipLocal = (uint)bArr[3] << 24;
			ipLocal += (uint)bArr[2] << 16;
			ipLocal += (uint)bArr[1] << 8;
			ipLocal += (uint)bArr[0];
			return ipLocal;
		}

		/// <summary>
		/// Runs on the server thread. It binds a TCP socket to the chosen interface and the
		/// configured port, then loops on Socket.Select. A readable listening socket means a new
		/// client; any other readable socket is handed to its ClientHandler.
		/// </summary>
		private void StartServer()
		{
			try
			{
				roClientList = new ArrayList();

				serverSocket = new Socket
					(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp );  
				
				//bind server socket
				if( comboBoxNetSelector.SelectedIndex == 0 )
					serverSocket.Bind( new IPEndPoint(IPAddress.Parse("0.0.0.0" ), formOptions.options.port ) );
				else //listening on specified interface
					serverSocket.Bind( new IPEndPoint(IPAddress.Parse(comboBoxNetSelector.SelectedItem.ToString() ), formOptions.options.port ) );
				// Up to 10 connections may wait for Accept.
				serverSocket.Listen(10);

				//Store server socket in the roClientList
				roClientList.Add( serverSocket );

				statusBarPanel1.Text = "Server started. Waiting for clients... ";

				//main loop
				while ( isStarted ) 
				{
					//Clone roClientList to rwClientList for storing sockets on which to
					//listen For reading
					ArrayList rwClientList = ( ArrayList ) roClientList.Clone();

					//Clone roClientList to gwClientList for storing sockets on which to
					//listen For errors
					ArrayList gwClientList = ( ArrayList )  roClientList.Clone();

					//Call the Select method, which blocks until it finds at
					//least one data-sending client in the ArrayList
					Socket.Select ( rwClientList,       // in data-waiting
						null,             // in sending check, not used
						gwClientList,     // in error- waiting
						int.MaxValue      // in TimeOut. Wait infinitely
						);

					//At least one client has sent data and is waiting, and Select call
					//has stored it in rwClientList, and we are ready to iterate
					//through this array of "ready" clients and call methods on them
					int iIndex = 0;
					// Select left only ready sockets in rwClientList, so Accept on the listening
					// socket returns at once without blocking.
					for ( ; iIndex < rwClientList.Count      //On all connected clients
						; iIndex++ )   //in data-waiting queue
					{
						//find out if it is connection-request from new client
						if ( ( Socket ) rwClientList[iIndex] == serverSocket )
						{
							//New client socket-> Add it to the roClients list
							Socket newClientSocket = serverSocket.Accept();
							roClientList.Add( newClientSocket );

							// create new ClientHandler, add it to Hash and start it
							ClientHandler newHandler = new ClientHandler( newClientSocket, this );
							// The map is registered under a lock before the handler starts, so the
							// handler's socket can be found from the start.
							lock( this )
							{
								clientContainer.Add( newClientSocket, newHandler );
							}
							newHandler.Start();
						}//if
						//Or is EXISTING client?
						else if (clientContainer[ rwClientList[iIndex]] != null && // if clientHandler null, socket register but handler not inserted yet
							!((ClientHandler)clientContainer[rwClientList[iIndex]]).ReadMessage()
							)
						{
							//read message from client
							//remove from the socket list, handle connection close
							Socket soc = ( Socket ) rwClientList [ iIndex ] ; 
							// ReadMessage returning false means the client went away. The socket
							// leaves both collections so Select no longer waits on it, and its
							// handler thread is aborted.
							ClientHandler ch = ( ClientHandler ) clientContainer[soc]; 
							roClientList.Remove( rwClientList[iIndex]);
							clientContainer.Remove( soc ) ; 
							if( ch != null)ch.AbortThread();
					
						}//else if
					}//for

					//Find out the sockets that have gone into error-state and
					//removing them from the roClientList list
					iIndex = 0;
					for ( ; iIndex < gwClientList.Count ; ++iIndex )
					{
						// An error on the listening socket is thrown, which takes the general
						// catch below: the status shows "Can't connect" and Stop runs.
						if( serverSocket == ( Socket ) gwClientList[iIndex] )
							throw new ApplicationException("Server socket received error");

						Socket soc = ( Socket )gwClientList[iIndex]; 
						ClientHandler ch = (ClientHandler)clientContainer[soc] ;

						roClientList.Remove( gwClientList[iIndex]);
						clientContainer.Remove( soc ) ; 
						// A socket that Disconnect user already removed has no handler left.
						if( ch != null)ch.AbortThread(); 
					}//for
				}//main loop
			}
			catch(ThreadAbortException)
			{
			}
			catch(System.Exception e)
			{
				statusBarPanel1.Text = "Can't connect";
				Stop();
				DumpException(e);
			}
			finally
			{
				// Runs on every way out of the loop, including a thread abort, so no handler
				// thread outlives the server.
				foreach( DictionaryEntry entry in clientContainer)
				{
					((ClientHandler)entry.Value).AbortThread();
				}
				clientContainer.Clear();
			}
			
		}

        /// <summary>
        /// Linear search with exact, case-sensitive name equality. It returns the first match, or
        /// null when no user has that name.
        /// </summary>
        internal User FindUser(string userName)
        {
            User user = null;
            foreach (User cur_user in arrUsers)
            {
                if (cur_user.userName == userName)
                {
                    user = cur_user;
                    break;
                }
            }
            return user;
        }
		
		/// <summary>
		/// Tears down any earlier PowerPoint instance, ignoring errors, then starts a new one. The
		/// file opens read-only with no document window, and its slide show starts. This form is
		/// registered for the application's events before the show jumps to the requested slide,
		/// and the drawing form is created to follow it. Failures are logged.
		/// </summary>
		internal bool InitializePresentation(string selectedFileName, int slide)
		{
			//Check previous copy for live POWERPNT object
			try {
				ClearComPresentation();
			} catch( Exception ) {}
			try
			{
				ppApp1 = new Microsoft.Office.Interop.PowerPoint.Application();
				//open presentation file
				pres = ppApp1.Presentations.Open(
					selectedFileName // file name
					, Microsoft.Office.Core.MsoTriState.msoTrue // ReadOnly
					, Microsoft.Office.Core.MsoTriState.msoFalse // Untitled
					, Microsoft.Office.Core.MsoTriState.msoFalse // WithWindow
					);

				//initiliaze presentation
				currentSlide = 1;
				
				//start presentation
				pres.SlideShowSettings.Run();
				// maxSlides is read before StartDrawingForm, whose constructor receives it.
				maxSlides = pres.Slides.Count;
				view = pres.SlideShowWindow.View;
				oConnPointContainer = (UCOMIConnectionPointContainer)ppApp1;
				guid = typeof(Microsoft.Office.Interop.PowerPoint.EApplication).GUID;
				oConnPointContainer.FindConnectionPoint(ref guid, out m_oConnectionPoint); 
				// After Advise, PowerPoint calls the DispId methods below on this form. The cookie
				// is kept so ClearComPresentation can Unadvise.
				m_oConnectionPoint.Advise(this, out m_Cookie);
				
				//Update flags
				IsPresentationStarted = true;
				ViewStarted = true;

				//go to slide
				currentSlide = slide;
				// Every new show starts with drawing off, and StartDrawingForm passes that value
				// to the drawing form.
				IsDrawingOn = false;

				view.GotoSlide(currentSlide, Microsoft.Office.Core.MsoTriState.msoCTrue);
				//start drawingForm
				StartDrawingForm();
				formDrawing.GoToSlide(slide);
				formDrawing.maxSlides = pres.Slides.Count;
				formDrawing.StartPresentation();
			}
			catch(Exception e)
			{
				DumpException(e);
			}
			return false;
		}

		// Presentation was closed
		private void RestartPresentation(int slide)
		{
			// The restart prompt appears only if at least one user is connected, and at most once
			// because of the break. Yes reopens activePresentation at the given slide.
			foreach(User user in arrUsers)
			{
				if(user.IsConnected)
				{
					if(DialogResult.Yes == MessageBox.Show("Presentation was closed. Do you want to restart powerpoint presentation?", "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1))
					{
						InitializePresentation(activePresentation, slide);
					}
					break;
				}
			}
		}

		/// <summary>
		/// While the show is live, it advances the view. Otherwise it offers a restart one slide
		/// further on; from slide 4 the restart opens at 5. A COMException means PowerPoint is
		/// gone, so the drawing window is cleared and the user is told.
		/// </summary>
		internal void NextSlide()
		{
			try
			{
				if(ViewStarted)
					view.Next();
				else
					RestartPresentation(currentSlide + 1);
			}
			catch(COMException e)
			{
				DumpException(e);
				StopDrawingWindow("The presentation is closed. Start presentation again");
			}
		}

		internal void PreviousSlide()
		{
			try
			{
				if(ViewStarted)
					view.Previous();
				else
					RestartPresentation(currentSlide - 1);
			}

			catch(COMException e)
			{
				DumpException(e);
				StopDrawingWindow("The presentation is closed. Start presentation again");
			}

		}

		/// <summary>
		/// A null message only clears the drawings, as StopPresentation uses it. A message also
		/// marks the show failed and shows the text.
		/// </summary>
		private void StopDrawingWindow(string message)
		{
			if(formOptions.options.ShowDrawings)
			{
				formDrawing.HideDrawing();
				formDrawing.DeleteAllDrawings();
			}

			if(message != null)
			{
				IsPresentationFailed = true;
				MessageBox.Show(message);
			}
		}

		/// <summary>
		/// currentSlide is set before View.GotoSlide, so the SlideShowNextSlide event raised by the
		/// jump finds the two equal and does not send the slide back to the clients.
		/// </summary>
		internal void GoToSlide(int slide)
		{
			try
			{
				if(ViewStarted)
				{
					if(formOptions.options.ShowDrawings)
					{
						formDrawing.GoToSlide(slide);
					}
					currentSlide = slide;
					view.GotoSlide(slide, Microsoft.Office.Core.MsoTriState.msoCTrue);
				}
				else
					RestartPresentation(slide);
			}
			catch(COMException e)
			{
				DumpException(e);
				StopDrawingWindow("The presentation is closed. Start presentation again");
			}
		}

		/// <summary>
		/// The inner catch swallows errors from a PowerPoint that has already closed. The finally
		/// clears the references in every case, so the next InitializePresentation starts from
		/// nothing.
		/// </summary>
		private void ClearComPresentation()
		{
			try
			{
				try
				{
					if(m_oConnectionPoint != null)
		  				m_oConnectionPoint.Unadvise(m_Cookie);
                    if (view != null)
                    {
						view.Exit();
					}
					view = null;
					if(ppApp1 != null)
						ppApp1.Quit();
                    ppApp1 = null;
                }
				catch {}
			}
			finally
			{
				ppApp1 = null;
				view = null;
				oConnPointContainer = null;
				m_oConnectionPoint = null;
			}
		}


		/// <summary>
		/// Resets the show state (slide back to 1, no active file, drawing off), clears the
		/// drawings without a message and releases PowerPoint.
		/// </summary>
		internal void StopPresentation()
		{
			try
			{
				ViewStarted = false;
				currentSlide = 1;
				IsPresentationStarted = false;
				IsDrawingOn = false;
				activePresentation = String.Empty;
				StopDrawingWindow(null);
				ClearComPresentation();
			}
			catch(Exception x)
			{
				DumpException(x);
			}
		}


		/// <summary>
		/// A new drawing form is built for each show from the current slide count, drawing flag,
		/// slide and data-server option.
		/// </summary>
		private void StartDrawingForm()
		{
			try
			{
				formDrawing  = new DrawOnScreen.formDrawing(maxSlides, IsDrawingOn, currentSlide, formOptions.options.UseSqlServer);
				// ShowDialog returns at once: the drawing form hides itself in its Load.
				formDrawing.ShowDialog();
			}
			catch(Exception x)
			{
				DumpException(x);
			}
		}


		/// <summary>
		/// Returns true when the conversion should go ahead. A file not in the converted list
		/// passes without a prompt. A listed file gets a prompt that depends on its tick: ticked
		/// means up to date, unticked means out of date. Yes removes the old entry; No returns
		/// false.
		/// </summary>
		private bool CheckForAlreadyAnalyzed(string presentation)
		{
			int index = 0;
			bool remove = false;
			foreach(string item in checkedListBoxGenerated.Items)
			{
				if(item == presentation)
				{
					if(checkedListBoxGenerated.GetItemCheckState(index) == CheckState.Checked)
					{
						if(DialogResult.Yes == MessageBox.Show("Selected presentation is already analysed. Do you want to analyse again?", "Question", MessageBoxButtons.YesNo))
						{
							remove = true;
							break;
						}
						else
							return false;
					}
					else
					{
						if(DialogResult.Yes == MessageBox.Show("Selected presentation is out of date. Do you want to analyse again?", "Question", MessageBoxButtons.YesNo))
						{
							remove = true;
							break;
						}
						else
							return false;
					}
				}
				index++;
			}
			if(remove)
				checkedListBoxGenerated.Items.RemoveAt(index);
		
			return true;
		}


		private void buttonAnalysis_Click(object sender, System.EventArgs e)
		{

			try
			{
				if(listBoxPresentation.SelectedIndex != -1)
				{
					fileName = listBoxPresentation.SelectedItem.ToString() ;
					if (CheckForAlreadyAnalyzed(fileName))
						StartAnalysisThread();
				}
				else
				{
					MessageBox.Show("Choose presentation from Listbox");
				}
			}
			catch(Exception x)
			{
				DumpException(x);
			}
		}

		/// <summary>
		/// A foreground thread, so the process does not end in the middle of a conversion;
		/// mainForm_Closing aborts it if it is still running.
		/// </summary>
		private void StartAnalysisThread()
		{
			try
			{
				analysisThread  = new Thread(new ThreadStart(StartAnalysisForm));
				analysisThread.Name = "Analysis Thread";
				analysisThread.Priority = ThreadPriority.Normal;
				analysisThread.IsBackground = false;
				analysisThread.Start();
			}
			catch(Exception x)
			{
				DumpException(x);
			}
		}

		/// <summary>
		/// Runs on the analysis thread. The radio buttons choose an output size of 320x240 or
		/// 240x240. AnalyzePresentation reads the slides from dir, and ConvertPocketFormat writes
		/// the output whose path and animation count are kept.
		/// </summary>
		private void StartAnalysisForm()
		{
			try
			{
				System.Drawing.Size selectedRes;
				formAnalysis  = new SlideShowInfo.AnalysysForm(this);
				if(radioButtonRes320.Checked)
				{
					selectedRes = new System.Drawing.Size(320, 240);
				}
				else
				{
					selectedRes = new System.Drawing.Size(240, 240);
				}

				countSlides = formAnalysis.AnalyzePresentation(dir, fileName,selectedRes);
				SlideShowInfo.AnalysysForm.data d = formAnalysis.ConvertPocketFormat(radioButtonRes320.Checked);
				selectedForDownloadFull = d.path;
				countAnims = d.countAnims;
				arrDirs.Add(selectedForDownloadFull);
				// The list and the buttons change on the window's thread; this is the analysis thread.
				Invoke(new MethodInvoker(delegate
				{
					int result = checkedListBoxGenerated.Items.Add(fileName, true);
					checkedListBoxGenerated.SelectedIndex = result;
					EnableButtons(true);
					ResendPresentationList();
				}));
			}
			
			catch(Exception x)
			{
				DumpException(x);
				// buttonAnalysis1_Click disabled the buttons before starting the thread, so a
				// failure must turn them back on.
				Invoke(new MethodInvoker(delegate { EnableButtons(true); }));
			}
		}


		/// <summary>
		/// The settings must load before dir is taken from them, and the folder is scanned before
		/// the server starts, so the first clients can be sent a list.
		/// </summary>
		private void mainForm_Load()
		{
			try
			{
				CheckConfigFile();
				// Scan directory
				dir = formOptions.options.PresentationDirectory;
				RescanDirectory();
				buttonStart_Click(null, null);
			}
			catch(Exception x)
			{
				DumpException(x);
			}
		}

		private void RefreshUI()
		{
			statusBarPanel2.Text = dir;
			textBoxPresentationFolder.Text = dir;

		}
		/// <summary>
		/// Does nothing when the folder does not exist. Otherwise it refills both lists, then
		/// updates the folder text and sends the converted list to the clients.
		/// </summary>
		internal void RescanDirectory()
		{
			try
			{
				DirectoryInfo dirInfo = new DirectoryInfo(dir);
			
				if(dirInfo.Exists)
				{
					files = dirInfo.GetFiles("*.ppt");
					// Points the shared output path at the scanned folder until a conversion
					// replaces it.
					selectedForDownloadFull = dirInfo.FullName;
					checkedListBoxGenerated.Items.Clear();
					listBoxPresentation.Items.Clear();

					foreach(FileInfo f in files)
					{
						// A three-letter extension pattern in GetFiles also matches longer
						// extensions such as .pptx, so only names that really end in .ppt are
						// listed.
						if(f.Name.EndsWith(".ppt"))
							listBoxPresentation.Items.Add(f.Name);
					}
					
					CheckForAnalyzedPresentations();
					RefreshUI();
					ResendPresentationList();

				}
			}
	

			catch(Exception x)
			{
				DumpException(x);
			}
		}

		private void CheckForAnalyzedPresentations()
		{
			// UpdateProgressBar invokes this delegate, which is created here.
			progressBarIndicate = new EventHandler(ProgressBarChange);

			DataSet ds = new DataSet();
			DateTime currFile;
			DateTime dFile;
			DirectoryInfo di = new DirectoryInfo(dir);
			FileInfo[] files = di.GetFiles("*.ppt");
			foreach(FileInfo fi in files)
			{
				bool isUpdated = false;
				currFile = File.GetLastWriteTime(fi.FullName);
				// The conversion record sits in a folder named after the file without its
				// extension; for C:\P\talk.ppt it is C:\P\talk\talk.xml.
				string filename =  Path.ChangeExtension(fi.FullName, null) + "\\" + Path.GetFileNameWithoutExtension(fi.Name) + ".xml";
				if(File.Exists(filename)) //if config file exists
				{
					currFile = File.GetLastWriteTime(fi.FullName);
					ds.ReadXml(filename, XmlReadMode.InferSchema);
					// The stored "DatePPTCreated" string is parsed, and the item is ticked only
					// when it equals the file's current last write time exactly.
					dFile = DateTime.Parse((string)ds.Tables["Presentation info"].Rows[0]["DatePPTCreated"]);
					// Clear empties the reused DataSet, so the next file's XML is read into empty
					// tables.
					ds.Clear();
					if(currFile == dFile)
						isUpdated = true;

					checkedListBoxGenerated.Items.Add(fi.Name, isUpdated);
					
				}

			}

		}

		/// <summary>
		/// Sends one message to each handler in clientContainer. If one send throws, the rest are
		/// skipped and the error is logged.
		/// </summary>
		private void BroadcastMessage(Sollevo.MessageBase msg)
		{
			try
			{
				foreach( DictionaryEntry ch in clientContainer)
				{
					((ClientHandler)ch.Value).SendMessage(msg);
				}
			}
			catch( System.Exception e )
			{
				DumpException(e);
			}
		}

		/// <summary>
		/// Only ticked (up-to-date) conversions are sent; with none ticked nothing is sent. The
		/// message slot is taken from the queue, broadcast, then handed back with ReleaseMsgSlot.
		/// </summary>
		private void ResendPresentationList()
		{
			if(checkedListBoxGenerated.CheckedItems.Count > 0)
			{
				Sollevo.PresentationMsg msg = (Sollevo.PresentationMsg) Sollevo.StaticMsgQueue.RequestMsgSlot(typeof(Sollevo.PresentationMsg));
				msg.presentationList = new string[checkedListBoxGenerated.CheckedItems.Count];
				checkedListBoxGenerated.CheckedItems.CopyTo(msg.presentationList, 0);
				msg.Action = Sollevo.PresentationMsg.PresentationAction.PresentationList;
				BroadcastMessage(msg);
				Sollevo.StaticMsgQueue.ReleaseMsgSlot(msg);
			}
		}
	
		/// <summary>
		/// Acts only after a failed show. The presentation is reopened at currentSlide only when
		/// ShowDrawings is on, but both flags are reset either way.
		/// </summary>
		private void buttonRestartPresent_Click(object sender, System.EventArgs e)
		{

			if(IsPresentationStarted && IsPresentationFailed)
			{
				if(formOptions.options.ShowDrawings)
				{
					formDrawing.HideDrawing();
					formDrawing.DeleteAllDrawings();
					InitializePresentation(activePresentation, currentSlide);
				}
				IsPresentationStarted = true;
				IsPresentationFailed = false;
			}
	
		}

		/// <summary>
		/// Saves the settings first, then stops the server, stops the threads, closes the drawing
		/// form and releases PowerPoint; any error is logged and the form still closes.
		/// </summary>
		private void mainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				SaveConfig();
				Stop();

				if(drawingThread != null && drawingThread.IsAlive)
					drawingThread.Abort();
			
				if(analysisThread.IsAlive)
					analysisThread.Abort();

				if(formDrawing != null)
					formDrawing.Close();

				ClearComPresentation();


			}
			catch(Exception x)
			{
				DumpException(x);
			}
		}

		/// <summary>
		/// Asks the drawing form to clear its stored drawings and reports a failed connection when
		/// that returns false.
		/// </summary>
		private void buttonDeleteAll_Click(object sender, System.EventArgs e)
		{
			if(formOptions.options.ShowDrawings)
				if(formDrawing != null)
					if(!formDrawing.DeleteAllFromDataServer())
						MessageBox.Show("Check connection with SQL Server");
		}

		private void buttonOptions_Click(object sender, System.EventArgs e)
		{
			formOptions.ShowDialog(this);
		}

		private void buttonExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			DumpException(e.Exception);
		}

		private void buttonRescanDirectory_Click(object sender, System.EventArgs e)
		{
			RescanDirectory();
		}

		private void buttonClearList_Click(object sender, System.EventArgs e)
		{
			checkedListBoxGenerated.Items.Clear();	
		}

		private void buttonChangeDir_Click(object sender, System.EventArgs e)
		{
			if ((folderBrowserDialog1.ShowDialog() == DialogResult.OK) && (dir != folderBrowserDialog1.SelectedPath))
			{
				dir = folderBrowserDialog1.SelectedPath;
				formOptions.options.PresentationDirectory = dir;
				RescanDirectory();
			}	
		}

		/// <summary>
		/// Every connected user whose name matches the combo box loses its socket from both server
		/// collections, and its handler is stopped.
		/// </summary>
		private void buttonDisconnectUser_Click(object sender, System.EventArgs e)
		{
			try
			{
				if(comboBoxDisconnect.SelectedIndex > -1)
				{
					ClientHandler ch;
					foreach(User user in arrUsers)
					{
						if(user.IsConnected && user.userName == comboBoxDisconnect.SelectedItem.ToString())
						{
							ch = user.handler;
							roClientList.Remove(user.handler.skt);
							clientContainer.Remove(user.handler.skt);
							ch.Stop();
						}
					}
				}
			}
			catch(Exception x)
			{
					DumpException(x);
			}
		}

		#region PowerPoint Events

		///////////////////////// Events ////////////////////////
		[DispId(2011)]
		public void SlideShowBegin(Microsoft.Office.Interop.PowerPoint.SlideShowWindow Wn)
		{
			// SlideShowBegin: marks the view live, so NextSlide, PreviousSlide and GoToSlide drive
			// it directly instead of offering a restart.
			ViewStarted = true;
		}

		/// <summary>
		/// Handles only the presentation this form opened, and only when PowerPoint's position
		/// differs from currentSlide. Moving from 3 to 4 inside PowerPoint broadcasts slide 4 to
		/// the clients, then stores 4.
		/// </summary>
		[DispId(2013)]
		public void SlideShowNextSlide(Microsoft.Office.Interop.PowerPoint.SlideShowWindow Wn)
		{
			//check for correct presentation
			if(Wn.Presentation.Name == pres.Name)
				if(currentSlide != Wn.View.CurrentShowPosition)
				{
					GotoSlideClient(Wn.View.CurrentShowPosition);
					currentSlide = Wn.View.CurrentShowPosition; 
				}
		}

		[DispId(2014)]
		public void SlideShowEnd(Microsoft.Office.Interop.PowerPoint.Presentation Pres)
		{
			// A show that ends while still marked started counts as failed, and a restart is
			// offered at the current slide.
			ViewStarted = false;
			if(IsPresentationStarted == true)
			{
				IsPresentationFailed = true;
				RestartPresentation(currentSlide);
			}
		}

		[DispId(2009)]
		public void WindowActivate(Microsoft.Office.Interop.PowerPoint.Presentation Pres, Microsoft.Office.Interop.PowerPoint.DocumentWindow Wn)
		{
		}

		#endregion PowerPoint Events

		/// <summary>
		/// Tells every client to move to the given slide, with the same request, broadcast and
		/// release steps as ResendPresentationList.
		/// </summary>
		internal void GotoSlideClient(int slide)
		{
			Sollevo.Navigation msg = (Sollevo.Navigation) Sollevo.StaticMsgQueue.RequestMsgSlot(typeof(Sollevo.Navigation));
			msg.Action = Sollevo.Navigation.NavigationAction.GoToSlideClient;
			msg.Slide = slide;
			BroadcastMessage(msg);
			Sollevo.StaticMsgQueue.ReleaseMsgSlot(msg);
		}

		// Notify clients about server presentation start/stop
		internal void ServerPresentationStarted()
		{
			// Tells every client that the server's slide show has started.
			Sollevo.Navigation msg = (Sollevo.Navigation) Sollevo.StaticMsgQueue.RequestMsgSlot( typeof( Sollevo.Navigation ) );
			msg.Action = Sollevo.Navigation.NavigationAction.ServerPresentationStarted;
			BroadcastMessage(msg);
			Sollevo.StaticMsgQueue.ReleaseMsgSlot(msg);
		}

		private void buttonClearList1_Click(object sender, System.EventArgs e)
		{
			// Menu and task items reach these handlers too but are never disabled, so checking the
			// button's Enabled state blocks them during a conversion.
			if(buttonClearList.Enabled)
				checkedListBoxGenerated.Items.Clear();	
		}

		private void buttonChangeDir1_Click(object sender, System.EventArgs e)
		{
			if(buttonChangeDir.Enabled)
				if ((folderBrowserDialog1.ShowDialog() == DialogResult.OK) && (dir != folderBrowserDialog1.SelectedPath))
				{
					dir = folderBrowserDialog1.SelectedPath;
					formOptions.options.PresentationDirectory = dir;
					RescanDirectory();
				}	
		}

		private void buttonRescanDirectory1_Click(object sender, System.EventArgs e)
		{
			if(buttonRescanDirectory.Enabled)
				RescanDirectory();
		}

		/// <summary>
		/// Set the new value and send the message to update the progress bar.
		/// </summary>
		internal void UpdateProgressBar(double val)
		{
			// Convert double to int
			progressValue = (int) val;
			// Truncates the value (42.9 becomes 42), then Invoke runs ProgressBarChange on the UI
			// thread and blocks the calling thread until it has run.
			this.Invoke(progressBarIndicate);
		}

		/// <summary>
		/// Turns off the folder and list actions while a conversion runs; StartAnalysisForm turns
		/// them back on.
		/// </summary>
		private void EnableButtons(bool enable)
		{
			buttonAnalysis.Enabled = enable;
			buttonChangeDir.Enabled = enable;
			buttonRescanDirectory.Enabled = enable;
			buttonClearList.Enabled = enable;
			buttonDeletePresentation.Enabled = enable;
		}


		/// <summary>
		/// This is the handler wired to the Convert button, the menu, the task item and a
		/// double-click on the list. It disables the buttons before the thread starts.
		/// </summary>
		private void buttonAnalysis1_Click(object sender, System.EventArgs e)
		{
			if (buttonAnalysis.Enabled)
			{
				try
				{
					if(listBoxPresentation.SelectedIndex != -1)
					{
						fileName = listBoxPresentation.SelectedItem.ToString() ;
						if(CheckForAlreadyAnalyzed(fileName))
						{
							EnableButtons(false);
							StartAnalysisThread();
						}
					}
					else
					{
						MessageBox.Show("Choose presentation from Listbox");
					}
				}
				catch(Exception x)
				{
					DumpException(x);
				}
			}
		}

		#region Menu Handler
		/// <summary>
		/// Each menu and task item forwards to the matching button handler with null arguments,
		/// which those handlers never read.
		/// </summary>
		private void taskItemStartServer_Click(object sender, System.EventArgs e)
		{
			buttonStart_Click(null, null);
		}

		private void menuItemStartServer_Click(object sender, System.EventArgs e)
		{
			buttonStart_Click(null, null);
		}

		private void taskItemDisconnectUser_Click(object sender, System.EventArgs e)
		{
			buttonDisconnectUser_Click(null, null);
		}

		private void menuItemDisconnectUser_Click(object sender, System.EventArgs e)
		{
			buttonDisconnectUser_Click(null, null);
		}


		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			buttonExit_Click(null, null);
		}

		private void taskItemOptions_Click(object sender, System.EventArgs e)
		{
			buttonOptions_Click(null, null);
		}
		private void buttonExit1_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void buttonOptions1_Click(object sender, System.EventArgs e)
		{
			formOptions.ShowDialog(this);
		}

		private void taskItemAnalysis_Click(object sender, System.EventArgs e)
		{
			buttonAnalysis1_Click(null, null);
		}

		private void taskItemSetDirectory_Click(object sender, System.EventArgs e)
		{
			buttonChangeDir1_Click(null, null);
		}

		private void taskItemRescanDirectory_Click(object sender, System.EventArgs e)
		{
			buttonRescanDirectory1_Click(null, null);
		}

		private void taskItemClearList_Click(object sender, System.EventArgs e)
		{
			buttonClearList1_Click(null, null);
		}

		private void menuItemClearList_Click(object sender, System.EventArgs e)
		{
			buttonClearList1_Click(null, null);
		}

		private void menuItemRescanDirectory_Click(object sender, System.EventArgs e)
		{
			buttonRescanDirectory1_Click(null, null);
		}

		private void menuItemSetDirectory_Click(object sender, System.EventArgs e)
		{
			buttonChangeDir1_Click(null, null);
		}

		private void menuItemAnalyse_Click(object sender, System.EventArgs e)
		{
			buttonAnalysis1_Click(null, null);
		}

		private void menuItemOption_Click(object sender, System.EventArgs e)
		{
			buttonOptions1_Click(null, null);
		}


		#endregion


		private void buttonChangeDir_Click_1(object sender, System.EventArgs e)
		{
			this.buttonChangeDir_Click(sender, e);	
		}

		private void checkedListBoxGenerated_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// Whatever the user clicks, an item stays ticked; the tick only reflects how up to
			// date the conversion is.
			e.NewValue = CheckState.Checked;
		}

		private void buttonDeletePresentation_Click(object sender, System.EventArgs e)
		{
			if(checkedListBoxGenerated.SelectedIndex != -1)
			{
				if(DialogResult.Yes == MessageBox.Show("Do you want to delete generated presentation?", "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
				{
					try
					{
						string presentation = checkedListBoxGenerated.Items[checkedListBoxGenerated.SelectedIndex].ToString();
						// Drops the four-character ".ppt" extension to get the output folder name;
						// "talk.ppt" becomes "talk", and dir\talk is deleted with its contents.
						presentation = presentation.Substring(0, presentation.Length - 4);
						System.IO.Directory.Delete( dir + "\\" + presentation,true );

					}
					catch
					{
						// If the delete fails, the method returns and the list entry stays.
						return;
					}
					checkedListBoxGenerated.Items.Remove(checkedListBoxGenerated.SelectedItem);
					RefreshUI();
					ResendPresentationList();
				}
			}
			else
				MessageBox.Show("Select a presentation from the list of generated presentations", "Unable to execute presentation delete");
	
		}

		private void listBoxPresentation_DoubleClick(object sender, System.EventArgs e)
		{
			buttonAnalysis1_Click(sender, e);
		}

		private void menuItemAbout_Click(object sender, System.EventArgs e)
		{
			About frmAbout = new About();
			frmAbout.ShowDialog();
		}

		private void menuItemHelpFiles_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo("http://www.vendor-site.example/products/SolleVo/DocumentationPS.html");
			// Starting a process with a web address lets the shell open it in the default browser.
			System.Diagnostics.Process.Start(sInfo);
		}
	}
}
