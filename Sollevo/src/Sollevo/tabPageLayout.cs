/*
 * Builds one tab page that lets the user pick a connection profile, connect to a presentation
 * server through parent.control, download a presentation chosen from the server's list and start
 * one that is held locally. User actions go out as calls on parent.control keyed by index. Results
 * come back through the public methods Connected, Disconnected, PresentationList and
 * PresentationReady, which refill the lists and re-enable the buttons. These handlers share the
 * connected flag, mCurrentProfileRow and the automated-start fields, and EnableButtons reads
 * connected, so that flag must be set before it is called. Progress bar changes are passed to the
 * UI thread through Invoke with two delegates built once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Collections;

namespace Sollevo
{
	/// <summary>
	/// Each instance stands for one server slot: index is passed to every parent.control call to
	/// say which connection it concerns, and ServerID reads and writes it.
	/// </summary>
	internal class tabPageLayout : baseTabPage,ITabPage
	{
        public bool IsOnline = false;
	
		// Attributes
        mainUI parent;			// parent Form

        /// <summary>
        /// Filled once in the constructor; pictureBox1_Paint draws each entry's text over the
        /// background image.
        /// </summary>
        ArrayList arrLabels = new ArrayList();  // used to create invisible labels to cut down on expensive picturebox controls

        private int index;

        /// <summary>
        /// Set by Connected when the user chooses to resume a presentation already running on the
        /// server. PresentationReady then starts it, jumps to automatedSlideIndex and clears the
        /// flag; -1 means no slide is pending.
        /// </summary>
        private bool automatePresentationStart = false;
        private int automatedSlideIndex = -1;

        /// <summary>
        /// Local presentation directory handed to parent.control.Connect.
        /// </summary>
        string dir = null;

        // for showing progress
        EventHandler mUpdateProgressBarDelegate;
        /// <summary>
        /// Built once in the constructor so Invoke can reuse them. The min and max values live in
        /// fields because an EventHandler cannot carry them to InitProgressBarFN.
        /// </summary>
        EventHandler mInitProgressBarDelegate;
        int mProgressBarMinValue;
        int mProgressBarMaxValue;

        // our data used for connecting to server
        DataRow mCurrentProfileRow = null;

		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.ProgressBar mPresentationDownloadProgressBar;
		private System.Windows.Forms.ListBox listBoxAvailablePresentations;
		private AdvancedControls.AdvancedButton buttonStartPresentation1;
		private AdvancedControls.AdvancedButton buttonDownload1;
		private AdvancedControls.AdvancedButton mEditProfileButton1;
		private AdvancedControls.AdvancedButton buttonConnect1;
		public System.Windows.Forms.ComboBox comboBoxProfile;
		private System.Windows.Forms.ComboBox comboBoxPresentation;

		/// <summary>
		/// Order matters: parent must be set before LoadProfiles reads parent.optionData, and
		/// InitializeComponent must create the controls before EnableButtons and LoadProfiles touch
		/// them.
		/// </summary>
		public tabPageLayout(mainUI parent, int index, string presentation_dir, bool IsOnline) 
		{
			dir = presentation_dir;
			this.parent = parent;

			connected = false;
			this.index = index;
            this.IsOnline = IsOnline;

			InitializeComponent();
		
			// create our lables.  Note, we don't use real labels because of the cost to paint
			arrLabels.Add( new InvisibleLabel("Connection\nProfile", System.Drawing.Color.Black,new Point(8,17)));
			arrLabels.Add( new InvisibleLabel("Presentation on server", System.Drawing.Color.Black, new Point(8,72)));
			arrLabels.Add( new InvisibleLabel("Presentations on local device", System.Drawing.Color.Black, new Point(8,145)));
		
			// setup progress bar
			this.mPresentationDownloadProgressBar.Minimum =0;
			this.mPresentationDownloadProgressBar.Maximum = 100;
			this.mPresentationDownloadProgressBar.Value = 0;

			EnableButtons(true,false,false);

			// Fills the profile combo and selects the first profile, which also sets
			// mCurrentProfileRow.
			tabPageLayout_Load(null,null);


			// setup progress bar delegates
			mUpdateProgressBarDelegate = new System.EventHandler(this.UpdateProgressBarFN);
			mInitProgressBarDelegate = new System.EventHandler(this.InitProgressBarFN);

			pictureBox1.Paint += new PaintEventHandler(pictureBox1_Paint);	
		}

		#region "Component Designer generated code"
		/// <summary>
		/// Creates and places every child control; pictureBox1 is added last, so it sits behind the
		/// others in z-order and serves as the background.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(tabPageLayout));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.buttonStartPresentation1 = new AdvancedControls.AdvancedButton();
			this.buttonDownload1 = new AdvancedControls.AdvancedButton();
			this.mEditProfileButton1 = new AdvancedControls.AdvancedButton();
			this.buttonConnect1 = new AdvancedControls.AdvancedButton();
			this.mPresentationDownloadProgressBar = new System.Windows.Forms.ProgressBar();
			this.listBoxAvailablePresentations = new System.Windows.Forms.ListBox();
			this.comboBoxProfile = new System.Windows.Forms.ComboBox();
			this.comboBoxPresentation = new System.Windows.Forms.ComboBox();

			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Size = new System.Drawing.Size(240, 272);


			this.buttonStartPresentation1.Align = AdvancedControls.ButtonAlign.User;
			this.buttonStartPresentation1.BackDownColor = System.Drawing.Color.Black;
			this.buttonStartPresentation1.ButtonShape = AdvancedControls.ButtonShape.Rectangle;
			this.buttonStartPresentation1.DrawGradient = false;
			this.buttonStartPresentation1.Font = new System.Drawing.Font("Arial", 9.25F, System.Drawing.FontStyle.Bold);
			this.buttonStartPresentation1.ForeColor = System.Drawing.Color.PaleTurquoise;
			this.buttonStartPresentation1.ForeDownColor = System.Drawing.Color.Gray;
			this.buttonStartPresentation1.GradientDirection = AdvancedControls.Direction.Vertical;
			this.buttonStartPresentation1.Icon = null;
			this.buttonStartPresentation1.IconMargin = 3;
			this.buttonStartPresentation1.IconShift = true;
			this.buttonStartPresentation1.IconTextSpace = 3;
			this.buttonStartPresentation1.ImageDown = null;
			this.buttonStartPresentation1.ImageUp = ((System.Drawing.Bitmap)(resources.GetObject("buttonStartPresentation1.ImageUp")));
			this.buttonStartPresentation1.Location = new System.Drawing.Point(50, 210);
			this.buttonStartPresentation1.Size = new System.Drawing.Size(136, 32);
			this.buttonStartPresentation1.Text = "Start Presentation";
			this.buttonStartPresentation1.TextShift = true;
			this.buttonStartPresentation1.TransparentIcon = true;
			this.buttonStartPresentation1.TransparentImage = true;
			this.buttonStartPresentation1.Click += new System.EventHandler(this.buttonStartPresentation1_Click);
			this.buttonStartPresentation1.Name="buttonStartPresentation1";


			this.buttonDownload1.Align = AdvancedControls.ButtonAlign.User;
			this.buttonDownload1.BackDownColor = System.Drawing.Color.Black;
			this.buttonDownload1.ButtonShape = AdvancedControls.ButtonShape.Rectangle;
			this.buttonDownload1.DrawGradient = false;
			this.buttonDownload1.Font = new System.Drawing.Font("Arial", 9.25F, System.Drawing.FontStyle.Bold);
			this.buttonDownload1.ForeColor = System.Drawing.Color.PaleTurquoise;
			this.buttonDownload1.ForeDownColor = System.Drawing.Color.Gray;
			this.buttonDownload1.GradientDirection = AdvancedControls.Direction.Vertical;
			this.buttonDownload1.Icon = null;
			this.buttonDownload1.IconMargin = 3;
			this.buttonDownload1.IconShift = true;
			this.buttonDownload1.IconTextSpace = 3;
			this.buttonDownload1.ImageDown = null;
			this.buttonDownload1.ImageUp = ((System.Drawing.Bitmap)(resources.GetObject("buttonDownload1.ImageUp")));
			this.buttonDownload1.Location = new System.Drawing.Point(160, 113);
			this.buttonDownload1.Size = new System.Drawing.Size(72, 32);
			this.buttonDownload1.Text = "Download";
			this.buttonDownload1.TextShift = true;
			this.buttonDownload1.TransparentIcon = true;
			this.buttonDownload1.TransparentImage = true;
			this.buttonDownload1.Click += new System.EventHandler(this.buttonDownload1_Click);
			this.buttonDownload1.Name="buttonDownload1";


			this.mEditProfileButton1.Align = AdvancedControls.ButtonAlign.User;
			this.mEditProfileButton1.BackDownColor = System.Drawing.Color.Black;
			this.mEditProfileButton1.ButtonShape = AdvancedControls.ButtonShape.Rectangle;
			this.mEditProfileButton1.DrawGradient = false;
			this.mEditProfileButton1.Font = new System.Drawing.Font("Arial", 9.25F, System.Drawing.FontStyle.Bold);
			this.mEditProfileButton1.ForeColor = System.Drawing.Color.PaleTurquoise;
			this.mEditProfileButton1.ForeDownColor = System.Drawing.Color.Gray;
			this.mEditProfileButton1.GradientDirection = AdvancedControls.Direction.Vertical;
			this.mEditProfileButton1.Icon = null;
			this.mEditProfileButton1.IconMargin = 3;
			this.mEditProfileButton1.IconShift = true;
			this.mEditProfileButton1.IconTextSpace = 3;
			this.mEditProfileButton1.ImageDown = null;
			this.mEditProfileButton1.ImageUp = ((System.Drawing.Bitmap)(resources.GetObject("mEditProfileButton1.ImageUp")));
			this.mEditProfileButton1.Location = new System.Drawing.Point(160, 41);
			this.mEditProfileButton1.Size = new System.Drawing.Size(72, 32);
			this.mEditProfileButton1.Text = "Edit";
			this.mEditProfileButton1.TextShift = true;
			this.mEditProfileButton1.TransparentIcon = true;
			this.mEditProfileButton1.TransparentImage = true;
			this.mEditProfileButton1.Click += new System.EventHandler(this.mEditProfileButton1_Click);
			this.mEditProfileButton1.Name="mEditProfileButton1";


			this.buttonConnect1.Align = AdvancedControls.ButtonAlign.User;
			this.buttonConnect1.BackDownColor = System.Drawing.Color.Black;
			this.buttonConnect1.ButtonShape = AdvancedControls.ButtonShape.Rectangle;
			this.buttonConnect1.DrawGradient = false;
			this.buttonConnect1.Font = new System.Drawing.Font("Arial", 9.25F, System.Drawing.FontStyle.Bold);
			this.buttonConnect1.ForeColor = System.Drawing.Color.PaleTurquoise;
			this.buttonConnect1.ForeDownColor = System.Drawing.Color.Gray;
			this.buttonConnect1.GradientDirection = AdvancedControls.Direction.Vertical;
			this.buttonConnect1.Icon = null;
			this.buttonConnect1.IconMargin = 3;
			this.buttonConnect1.IconShift = true;
			this.buttonConnect1.IconTextSpace = 3;
			this.buttonConnect1.ImageDown = null;
			this.buttonConnect1.ImageUp = ((System.Drawing.Bitmap)(resources.GetObject("buttonConnect1.ImageUp")));
			this.buttonConnect1.Location = new System.Drawing.Point(80, 41);
			this.buttonConnect1.Size = new System.Drawing.Size(72, 32);
			this.buttonConnect1.Text = "Connect";
			this.buttonConnect1.TextShift = true;
			this.buttonConnect1.TransparentIcon = true;
			this.buttonConnect1.TransparentImage = true;
			this.buttonConnect1.Click += new System.EventHandler(this.buttonConnect1_Click);
			this.buttonConnect1.Name="buttonConnect1";


			this.mPresentationDownloadProgressBar.Location = new System.Drawing.Point(8, 113);
			this.mPresentationDownloadProgressBar.Size = new System.Drawing.Size(144, 20);
			this.listBoxAvailablePresentations.Location = new System.Drawing.Point(8, 161);
			this.listBoxAvailablePresentations.Size = new System.Drawing.Size(224, 54);
			this.comboBoxProfile.Location = new System.Drawing.Point(80, 17);
			this.comboBoxProfile.Size = new System.Drawing.Size(152, 21);
			this.comboBoxProfile.SelectedIndexChanged += new System.EventHandler(this.comboBoxProfile_SelectedIndexChanged_1);
			this.comboBoxPresentation.Location = new System.Drawing.Point(8, 89);
			this.comboBoxPresentation.Size = new System.Drawing.Size(224, 21);
			this.comboBoxPresentation.SelectedIndexChanged += new System.EventHandler(this.comboBoxPresentation_SelectedIndexChanged);

			this.Controls.Add(this.buttonStartPresentation1);
			this.Controls.Add(this.buttonDownload1);
			this.Controls.Add(this.mEditProfileButton1);
			this.Controls.Add(this.buttonConnect1);
			this.Controls.Add(this.mPresentationDownloadProgressBar);
			this.Controls.Add(this.listBoxAvailablePresentations);
			this.Controls.Add(this.comboBoxProfile);
			this.Controls.Add(this.comboBoxPresentation);
			this.Controls.Add(this.pictureBox1);
		}
		#endregion


        
        /// <summary>
        /// Find row with selected profile
        /// </summary>
        /// <param name="Profile">Seleced profile</param>
		DataRow FindSelectedRow(string Profile)
		{
            // Linear scan that returns the first row whose ProfileName matches exactly, or null if
            // none does; with duplicate names, only the first is ever returned.
            foreach (DataRow d in parent.optionData.userTable.Rows)
            {
                if (d["ProfileName"].ToString() == Profile)
                {
                    return d;
                }           
            
            }

            return null;
		}
		public void Disconnected(Connection msg)
		{
            buttonConnect1.Text = "Connect";
            comboBoxPresentation.DataSource = null;
            comboBoxPresentation.Items.Clear();
            listBoxAvailablePresentations.Items.Clear();
            mPresentationDownloadProgressBar.Value = mPresentationDownloadProgressBar.Minimum;

            // Three cases, judged by the state before the disconnect: a session that was up and
            // ended with UserDisconnect; any other server message, whose text reads UserName from
            // mCurrentProfileRow; or a null message while never connected, meaning the attempt
            // failed. A null message while connected shows nothing.
            if (connected && msg.disconnectMessage == "UserDisconnect")
            {
                MessageBox.Show("Server disconnected!");
            }
            else if (msg.disconnectMessage != null)
            {
                MessageBox.Show(string.Format("Server message: {0}", msg.disconnectMessage) + " You must add this user name: " + mCurrentProfileRow["UserName"].ToString() + " in presentation server",
                    "Disconnected");
            }
            else if (!connected)
            {
                MessageBox.Show("Check that your presentation server is started. Check that your server ip address or port number are correct.", "Failed Connecting to Server");
            }
            // connected is cleared last because the branches above test the state from before the
            // disconnect; the buttons then follow the new state.
            connected = false;
            EnableButtons(true, false, false);
		}

		public void Connected(Connection msg)
		{
			// Set before EnableButtons so that method locks the profile combo and the Edit button
			// for the session.
			connected = true;

			EnableButtons(true ,true ,true );

			buttonConnect1.Text = "Disconnect";

            // if presentation was running on server when we connected
            if (msg.presentationStarted)
            {
                // On Yes, the running presentation is selected by name and a download starts at
                // once; the saved slide and flag are used later by PresentationReady.
                if (MessageBox.Show("Presentation Started Server, would You like to continue controlling it, if No then the active presentation will be closed", "Presentation Started", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    automatedSlideIndex = msg.slide;
                    automatePresentationStart = true;

                    // select the current presentation in the combo
                    comboBoxPresentation.SelectedItem = msg.presentationName;
                    buttonDownload1_Click(null,null);
                }
            }
		}

		public void PresentationList(PresentationMsg msg)
		{
			// Runs first against the new server list, so the local box holds only names the server
			// also offers; the array then becomes the combo's DataSource, which
			// RefreshPresentationList casts back.
			LoadPresentation(msg.presentationList);
            comboBoxPresentation.DataSource = msg.presentationList;
            if (msg.presentationList != null && msg.presentationList.Length > 0)
            {
                comboBoxPresentation.SelectedIndex = 0;
            }
        }

		/// <summary>
		/// Lists local presentations the server also offers. Each name in arrPresentations is
		/// compared with every server file name without its extension, so "Intro" matches
		/// "Intro.pptx". The order follows arrPresentations, a name is added once per server match,
		/// and a null list leaves the box empty.
		/// </summary>
		void LoadPresentation(string[] presentationList)
		{
            listBoxAvailablePresentations.Items.Clear();
            if (presentationList != null)
            {
                foreach (string presentationName in parent.optionData.arrPresentations)
                {
                    foreach (string s2 in presentationList)
                    {
                        if (presentationName ==
                            Path.GetFileNameWithoutExtension(s2))
                        {
                            listBoxAvailablePresentations.Items.Add(presentationName);
                        }
                    }
                }
            }
            if (listBoxAvailablePresentations.Items != null
                && listBoxAvailablePresentations.Items.Count > 0)
            {
                // Selects the first entry so Start has a default.
                listBoxAvailablePresentations.SelectedIndex = 0;
            }
		}

		/// <summary>
		/// Re-enables all three buttons after a download and selects the downloaded name in the
		/// local list.
		/// </summary>
		public void PresentationReady(string presentation)
		{
			EnableButtons(true ,true ,true );
            SelectPresentationFromCombo(presentation);

            if (automatePresentationStart)
            {
                this.buttonStartPresentation1_Click(null, null);
                parent.control.GoToSlideClient(index, automatedSlideIndex);
                // Cleared only after the start call, because buttonStartPresentation1_Click passes
                // this flag to StartPresentation; clearing it keeps later downloads from starting
                // on their own.
                automatePresentationStart = false;
            }
		}

        private void SelectPresentationFromCombo(string presentation)
        {
            try
            {
                int i = 0;
                // Searches the local list box, not a combo. The loop does not stop at a match, so
                // with duplicates the last one wins; any exception, such as a non-string item, is
                // swallowed.
                foreach (string s in listBoxAvailablePresentations.Items)
                {
                    if (presentation == s)
                    {
                        listBoxAvailablePresentations.SelectedIndex = i;
                    }
                    i++;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// refresh preentation list after file delete from option window
        /// </summary>
        public void RefreshPresentationList()
        {
            // After Disconnected the DataSource is null, so this just clears the local list.
            LoadPresentation((string [])comboBoxPresentation.DataSource);
        }
        public void StopPresentation()
        {
            buttonStartPresentation1.Enabled = true;
        }

        public void MissingFiles(string msg)
        {
            MessageBox.Show(msg, "Missing files",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1); 
        }

		public int ServerID 
		{
			get { return index; }
			set { index = value; }
		}

		private void tabPageLayout_Load(object sender, System.EventArgs e)
		{		
			LoadProfiles();
		}
	
		/// <summary>
		/// Rebuilds the profile combo from userTable and keeps the previous selection by position.
		/// A selection of -1 becomes 0, and an index past the new count (e.g. 3 after the rows
		/// shrink to 2) leaves nothing selected. mCurrentProfileRow is taken at the same position,
		/// so combo order must match table row order.
		/// </summary>
		private void LoadProfiles()
		{
			// saving the current selected index
			int selIndex = comboBoxProfile.SelectedIndex;


			comboBoxProfile.Items.Clear();

            if (parent.optionData.userTable != null)
            {
                foreach (DataRow row in parent.optionData.userTable.Rows)
                {
                    comboBoxProfile.Items.Add(row["ProfileName"]);
                }
            }

			if (comboBoxProfile.Items.Count > 0 && selIndex < comboBoxProfile.Items.Count) 
			{
				comboBoxProfile.SelectedIndex = selIndex == -1? 0:selIndex; //update

				if (comboBoxProfile.SelectedIndex > -1)
				{
                    mCurrentProfileRow = parent.optionData.userTable.Rows[comboBoxProfile.SelectedIndex];
				}
			}
 		}
		
		// when user selects a profile from the combobox
		private void comboBoxProfile_SelectedIndexChanged(object sender, System.EventArgs e)
		{			
			if (comboBoxProfile.SelectedIndex != -1)
			{
                mCurrentProfileRow = parent.optionData.userTable.Rows[comboBoxProfile.SelectedIndex];
			}
			else
			{
                mCurrentProfileRow = null;
			}
		}
		
		// when the connect button is pushed
		private void buttonConnect1_Click(object sender, System.EventArgs e)
		{
			try
			{				
				// if we're not connected, then connect
				if (!connected)
				{
					// A selected index means mCurrentProfileRow is set; Ip must parse as an address
					// and Port, stored as a string, as an int, otherwise the catch below tells so.
					if (comboBoxProfile.SelectedIndex > -1) //combobox has item selected
					{
						// Connected and Disconnected each reset the buttons, and so does the catch
						// below.
						EnableButtons(false ,false ,false ); //disable appropriate buttons

                        // Parsing and then reformatting passes the address in IPAddress's standard
                        // text form.
                        parent.control.Connect(index, System.Net.IPAddress.Parse((string)mCurrentProfileRow["Ip"]).ToString(),
                            int.Parse((string)mCurrentProfileRow["Port"]),(string)mCurrentProfileRow["UserName"],dir); 
					}
                    else
					{
						// Reached when no profile is selected, e.g. when the profile table is
						// empty.
						MessageBox.Show("Enter host addres in long format, enter user name and port ");
					}

				}
				// if we're connected, then disconnect
				else
				{
					parent.control.Disconnect(index);
				}
			}
			catch // connection failed
			{            
				EnableButtons(true, false, false);
				MessageBox.Show("Check that your server ip address or port number are correct.", "Failed Connecting to Server");
			}
		}
		
		/// <summary>
		/// Each button's colour follows its enabled state: PaleTurquoise when enabled, Silver when
		/// not.
		/// </summary>
		private void EnableButtons(bool Connect, bool Download, bool StartPresentation)
		{
			// set enabled status
			buttonConnect1.Enabled = Connect;
			buttonDownload1.Enabled = Download;
			buttonStartPresentation1.Enabled = StartPresentation;
		
			// set colors- enabled or disabled
			if (buttonConnect1.Enabled)				
			{
				buttonConnect1.ForeColor = Color.PaleTurquoise; 
			}
			else 
			{
				buttonConnect1.ForeColor = Color.Silver; 
			}

			if (buttonDownload1.Enabled) 
			{ 
				buttonDownload1.ForeColor = Color.PaleTurquoise;				
			}
			else
			{
				buttonDownload1.ForeColor = Color.Silver;
			}

			if (buttonStartPresentation1.Enabled) 
			{ 
				buttonStartPresentation1.ForeColor = Color.PaleTurquoise; 
			}
			else 
			{ 
				buttonStartPresentation1.ForeColor = Color.Silver;
			}

			// enable/disable combobox, button
			if (connected)
			{
				comboBoxProfile.Enabled = false;				
				mEditProfileButton1.Enabled = false;
                mEditProfileButton1.ForeColor = Color.Silver; 
			}
			else
			{
				comboBoxProfile.Enabled = true;				
				mEditProfileButton1.Enabled = true;
                mEditProfileButton1.ForeColor = Color.PaleTurquoise;				
			}
		}
		private void mEditProfileButton1_Click(object sender, System.EventArgs e)
		{
			// Opens the editor when a profile is selected or none exist; with items but no
			// selection it does nothing.
			if (comboBoxProfile.SelectedIndex != -1 || comboBoxProfile.Items.Count == 0  )
			{
                if (parent.optionData.userTable == null)
                {
                    // A missing table is created with the four string columns the rest of the
                    // class indexes by name.
                    parent.optionData.userTable = new DataTable("Profile");

                    parent.optionData.userTable.Columns.Add("ProfileName", typeof(string));
                    parent.optionData.userTable.Columns.Add("UserName", typeof(string));
                    parent.optionData.userTable.Columns.Add("Ip", typeof(string));
                    parent.optionData.userTable.Columns.Add("Port", typeof(string)); 
                }
                if(parent.optionData.userTable.Rows.Count==0)
                {
                    // A placeholder row makes sure the editor and the Rows[0] fallbacks below
                    // always have a row.
                    parent.optionData.userTable.Rows.Add(new object[4] { "TestProfile", "User1", "192.168.0.1", "9999" });
                }
                if (mCurrentProfileRow == null)
                {
                    mCurrentProfileRow = parent.optionData.userTable.Rows[0];
                }
                        
                // show form for creating/editing profile.  Passing in data from tab page.
                formOptions options = new formOptions(parent.optionData, OptionsTab.Profile_Editor);
                try
                {
                    // If the current row has been deleted or its ProfileName is DBNull, this read
                    // throws and the first row's name is used instead.
                    options.ProfileName = (string)mCurrentProfileRow["ProfileName"];
                }
                catch
                { 
                    options.ProfileName = parent.optionData.userTable.Rows[0]["ProfileName"].ToString();
                }
                // Modal; LoadProfiles afterwards picks up any added, renamed or deleted profile.
                options.ShowDialog();

                // refresh profile list in combo box
                LoadProfiles();
			}
		}
	
		private void buttonDownload1_Click(object sender, System.EventArgs e)
		{
			// Also called with null arguments from Connected. Asks the server for the presentation
			// selected in the combo; Download and Start stay off until PresentationReady
			// re-enables them.
			if (connected)
			{
				// if there is a presentation selected, then load and start it
				if (comboBoxPresentation.SelectedIndex != -1)
				{
					EnableButtons(true ,false ,false );

					string presentation = comboBoxPresentation.SelectedItem.ToString();
				
					buttonStartPresentation1.Enabled = false;

					parent.control.LoadPresentation(index,presentation, false); //server
				}
			}
			else
				MessageBox.Show("You must be connected to download presentations from server!"); 
		}

		private void buttonStartPresentation1_Click(object sender, System.EventArgs e)
		{
			if (connected)
			{
				// if there is a presentation selected, then start it
                if (listBoxAvailablePresentations.SelectedIndex != -1)
                {
                    // Uses the local list box selection, not the server combo. The automated flag
                    // is true only while resuming a presentation that was already running on the
                    // server.
                    parent.control.LoadPresentation(index, (string)listBoxAvailablePresentations.SelectedItem, false, true);
                    parent.control.StartPresentation(index, false, automatePresentationStart);
                }
                else
                {
                    MessageBox.Show("Select presentation to start from the presentations on local device.", "No presentation selected", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }
			}
			else
			{
                MessageBox.Show("In order to start a presentation connection to a server has to be established!", "Not connected to server", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1); 
			}
		}

		private void pictureBox1_Paint(object sender, PaintEventArgs e)
		{
			// Runs on every repaint, drawing each label's text at its stored point over the image.
			foreach (InvisibleLabel label in arrLabels)
			{
				e.Graphics.DrawString(label.Text, label.font, label.brush, label.location.X, label.location.Y );
			}
		}

		private void comboBoxProfile_SelectedIndexChanged_1(object sender, System.EventArgs e)
		{
			// Maps the combo position straight to a row index of userTable, so both must stay in
			// the same order.
			if (comboBoxProfile.SelectedIndex != -1)
			{
                mCurrentProfileRow = parent.optionData.userTable.Rows[comboBoxProfile.SelectedIndex];			
			}
			else
			{
                mCurrentProfileRow = null;
			}
		}

		// used to update progress bar while downloading presentation,
		// runs the update on the main thread.
		internal void UpdateProgressBarUI()
		{			
			// Invoke waits for the UI thread to run UpdateProgressBarFN, so the calling thread
			// pauses for each step.
			this.Invoke(mUpdateProgressBarDelegate);
		}

		// updates the progress bar
		private void UpdateProgressBarFN(object sender, EventArgs e)
		{
			// Adds one step; a ProgressBar rejects a Value above Maximum, so after
			// InitProgressBarUI(0, 10) ten calls fill the bar and an eleventh throws.
			this.mPresentationDownloadProgressBar.Value += 1;
		}

		// used to init progress bar while downloading new presentation,
		// runs the setup on the main thread.
		internal void InitProgressBarUI(int min, int max)
		{	
			// The fields are written before Invoke so InitProgressBarFN, running on the UI thread,
			// reads the new values.
			mProgressBarMaxValue = max;
			mProgressBarMinValue = min;

			this.Invoke(mInitProgressBarDelegate);
		}
		
		// sets up the progress bar
		private void InitProgressBarFN(object sender, EventArgs e)
		{
			this.mPresentationDownloadProgressBar.Minimum = mProgressBarMinValue;
			this.mPresentationDownloadProgressBar.Maximum = mProgressBarMaxValue;
			this.mPresentationDownloadProgressBar.Value = 0;
		}

        /// <summary>
        /// This occurs whenever the user changes the selection in the combobox
        /// of presentation names. We want make the available list box that is
        /// connected withe download combo box show the same thing. 
        /// Note that the download combo box displays the names of the
        /// presentations available on the server, while the available list box
        /// displays the presentation name and/or path to the actual pptx file
        /// which are stored locally on the handheld.
        /// 
        /// If the presentation is available on the local machine then select it
        /// in the available list box and fill the progress bar.
        /// 
        /// If the presentation isn't available locally, just reset the 
        /// progress bar.
        /// </summary>
		private void comboBoxPresentation_SelectedIndexChanged(object sender, EventArgs e)
		{
			// SelectedItem is null once the list is cleared; GetFileNameWithoutExtension then
			// returns null, nothing matches and the bar resets.
			string selectedPresentationName = (string)comboBoxPresentation.SelectedItem;

			// see if selectedPresentationName in listBoxAvailablePresentations
			bool found = false;
			int ii=0;
			foreach (string s in listBoxAvailablePresentations.Items)
			{
				// compare each presentation name in the available list box without the
				// .pptx extension to the presentation name.			
				if (Path.GetFileNameWithoutExtension(selectedPresentationName) == s)
				{
					found = true;
					break; // found
				}
				ii++;
			}
			if (found) // presentation was found on local machine
			{
				// ii holds the index of the match because the loop breaks before incrementing it;
				// a full bar signals the file is already local.
				this.mPresentationDownloadProgressBar.Value = this.mPresentationDownloadProgressBar.Maximum;
				this.listBoxAvailablePresentations.SelectedIndex = ii;			
			}
			else // presentation wasn't found on local machine
			{
				this.mPresentationDownloadProgressBar.Value = this.mPresentationDownloadProgressBar.Minimum;
			}
		}

        public string SelectedPresentation
        {
            get
            {
                // Name selected in the local list, or null if nothing is selected.
                return (string)listBoxAvailablePresentations.SelectedItem;
            }
        }


	}
}
