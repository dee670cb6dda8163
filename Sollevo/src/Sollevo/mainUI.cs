/*
 * Starts the client: it loads the options, builds one tab per server, then runs the controller and
 * a message loop, each on a thread of its own. The loop takes each queued message, and
 * DispatchMessage picks its handler from EventTable by the message's type. Each handler passes the
 * work to the server's tab through Invoke, which runs it on the UI thread and waits for it.
 * Closing the window saves the options and calls AppClose, and an ApplicationMsg ends the loop.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Sollevo
{
	/// <summary>
	/// The client's main window: one tab per server, the online tabs first (server ids 0..) and
	/// the viewer tabs after them, and a menu with Options and Exit. Its message loop hands the
	/// notices of the controller to the tab of their server, on the UI thread.
	/// </summary>
	public class mainUI : Form, MessageProcessor
	{
		internal OptionsData optionData;
		/// <summary>Indexed by server id; as long as every per-server array.</summary>
		internal baseTabPage[] tabs = new baseTabPage[6];
		internal Controlling control;

		private StaticMsgQueue q;
		private Hashtable mEventTable;
		private bool quit = false;
		private TabControl.ColorTab tabControl1;
		private MainMenu mainMenu1;
		private MenuItem menuItemOptions;
		private MenuItem menuItemExit;

		[STAThread]
		static void Main()
		{
			Application.Run(new mainUI());
		}

		internal mainUI()
		{
			optionData = OptionsData.Load();
			InitializeComponent();
			// Online tabs get server ids 0 to Online-1, and viewer tabs get the ids after them;
			// with Online 2 and Offline 1 the ids are 0, 1 and 2. The sum must stay within 6, the
			// length of tabs.
			for (int i = 0; i < optionData.Online; i++)
				AddTab(new tabPageLayout(this, i, optionData.filepath, true), "Online " + (i + 1));
			for (int i = 0; i < optionData.Offline; i++)
				AddTab(new tabPageLayoutViewer(this, optionData.Online + i, optionData.filepath, false), "Viewer " + (i + 1));
			tabControl1.SelectedIndex = 0;

			// The event table and the queue exist before Controlling is built and before either
			// thread starts, because SendMessage and MessageLoop use them.
			InitEventTable();
			q = new StaticMsgQueue();
			control = new Controlling(this);
			// The presentation window's handlers Invoke onto this thread, which needs its handle.
			IntPtr presentationWindow = control.presentationForm.Handle;
			new Thread(new ThreadStart(control.Start)).Start();
			new Thread(new ThreadStart(MessageLoop)).Start();
		}

		private void InitializeComponent()
		{
			this.tabControl1 = new TabControl.ColorTab();
			this.mainMenu1 = new MainMenu();
			this.menuItemOptions = new MenuItem();
			this.menuItemExit = new MenuItem();
			this.tabControl1.ColorTabPosition = TabControl.ColorTabPosition.Top;
			this.tabControl1.ShowTabSelector = TabControl.ShowTabSelector.Automatic;
			this.tabControl1.Size = new Size(244, 295);
			this.menuItemOptions.Text = "Options";
			this.menuItemOptions.Click += new EventHandler(this.menuItemOptions_Click);
			this.menuItemExit.Text = "Exit";
			this.menuItemExit.Click += new EventHandler(this.menuItemExit_Click);
			this.mainMenu1.MenuItems.Add(this.menuItemOptions);
			this.mainMenu1.MenuItems.Add(this.menuItemExit);
			this.ClientSize = new Size(244, 295);
			this.Controls.Add(this.tabControl1);
			this.Menu = this.mainMenu1;
			this.Text = "Sollevo";
			this.Closed += new EventHandler(this.mainUI_Closed);
		}

		private void AddTab(baseTabPage tab, string text)
		{
			tab.TabText = text;
			// Stored by its server id rather than by the order added, so a message finds its tab
			// from serverID.
			tabs[((ITabPage)tab).ServerID] = tab;
			tabControl1.ColorTabPages.Add(tab);
		}

		private void menuItemOptions_Click(object sender, EventArgs e)
		{
			new formOptions(optionData, OptionsTab.Presentation).ShowDialog();
		}

		private void menuItemExit_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>Keeps the options and ends every loop of the program.</summary>
		private void mainUI_Closed(object sender, EventArgs e)
		{
			// Options are written only here, when the window closes.
			optionData.Save();
			control.AppClose();
		}

		#region Message loop
		public void SendMessage(MessageBase msg)
		{
			q.SendMessage(msg);
		}

		private void MessageLoop()
		{
			while (!quit)
			{
				// A null result is skipped and the loop asks again.
				MessageBase m = q.ReceiveMessage();
				if (m != null)
				{
					MessageBase.DispatchMessage(m, this);
					// Handlers run through Invoke, which waits for the UI thread, so the message
					// is fully handled before its slot is released.
					StaticMsgQueue.ReleaseMsgSlot(m);
				}
			}
		}

		public Hashtable EventTable
		{
			get { return mEventTable; }
		}

		private void InitEventTable()
		{
			mEventTable = new Hashtable();
			mEventTable.Add(typeof(Connection), new ProcessMessage(ProcessConnection));
			mEventTable.Add(typeof(PresentationMsg), new ProcessMessage(ProcessPresentationMsg));
			mEventTable.Add(typeof(DataManipulationMsg), new ProcessMessage(ProcessDataManipulationMsg));
			mEventTable.Add(typeof(ApplicationMsg), new ProcessMessage(ProcessApplicationMsg));
		}

		public void ProcessConnection(MessageBase m)
		{
			Connection msg = (Connection)m;
			ITabPage tab = (ITabPage)tabs[msg.serverID];
			if (msg.Action == Connection.ConnectionAction.Connected)
				Invoke((MethodInvoker)delegate { tab.Connected(msg); });
			else if (msg.Action == Connection.ConnectionAction.Disconnected)
				Invoke((MethodInvoker)delegate { tab.Disconnected(msg); });
		}

		public void ProcessPresentationMsg(MessageBase m)
		{
			PresentationMsg msg = (PresentationMsg)m;
			ITabPage tab = (ITabPage)tabs[msg.serverID];
			switch (msg.Action)
			{
				case PresentationMsg.PresentationAction.PresentationList:
					Invoke((MethodInvoker)delegate { tab.PresentationList(msg); });
					break;
				case PresentationMsg.PresentationAction.PresentationReady:
					// For a message whose xml is "Talk.xml", the name is "Talk".
					string presentation = Path.GetFileNameWithoutExtension(msg.xml);
					Invoke((MethodInvoker)delegate
					{
						// A new presentation on the device joins the list of every tab.
						if (!optionData.arrPresentations.Contains(presentation))
						{
							optionData.arrPresentations.Add(presentation);
							// Slots of tabs that have no page stay null, hence the check.
							foreach (ITabPage page in tabs)
								if (page != null)
									page.RefreshPresentationList();
						}
						tab.PresentationReady(presentation);
					});
					break;
				case PresentationMsg.PresentationAction.ClosePresentation:
					Invoke((MethodInvoker)delegate { tab.StopPresentation(); });
					break;
			}
		}

		public void ProcessDataManipulationMsg(MessageBase m)
		{
			DataManipulationMsg msg = (DataManipulationMsg)m;
			if (msg.Action == DataManipulationMsg.DataManipulationAction.MissingFiles)
				Invoke((MethodInvoker)delegate { ((ITabPage)tabs[msg.serverID]).MissingFiles(msg.message); });
		}

		public void ProcessApplicationMsg(MessageBase m)
		{
			// Set on the loop thread itself, so the loop ends after this message.
			quit = true;
		}
		#endregion
	}
}
