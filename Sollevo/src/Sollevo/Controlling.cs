/*
 * Central message hub: its request methods (Connect, LoadPresentation, GotoSlide, AppClose and the
 * rest) each take a typed message slot from StaticMsgQueue, fill it, post it to the private queue
 * q and release the slot, so the real work runs later inside Start's loop. Start receives each
 * message and hands it to MessageBase.DispatchMessage together with this object, whose EventTable
 * maps message types to the Process handlers. Those handlers route each message by its Action to
 * the NetworkComponent for its server ID in net, to the UI, to presentationForm or to
 * dataManipulation. Server IDs index fixed arrays of six here and in DataManipulation. AppClose
 * turns this loop off and makes later disconnect notices be ignored.
 */
using System;
using System.Collections;
using System.IO;

namespace Sollevo
{
	/// <summary>
	/// Zusammenfassung für Controlling.
	/// </summary>
	public class Controlling: MessageProcessor
	{
		/// <summary>
		/// Set by Start and cleared by AppClose; the loop tests it only between messages, so the
		/// message that clears it is still fully handled.
		/// </summary>
		internal bool IsStarted = false; 
		/// <summary>
		/// One NetworkComponent per server ID 0..5; an entry stays null until a Connect message for
		/// that ID is processed, and a later Connect replaces it.
		/// </summary>
		internal NetworkComponent[] net = new NetworkComponent [6];
		/// <summary>
		/// Highest ID passed to InitConnection; AppClose walks net from 0 up to and including this
		/// value.
		/// </summary>
		private int maxServerID = 0;
		/// <summary>
		/// IDs at or above this value are rejected by InitConnection and not forwarded on Connect;
		/// it equals the length of net.
		/// </summary>
		private int serverLimit = 6;
		internal mainUI UI;
		internal formPresentation presentationForm;

		/// <summary>
		/// Server whose presentation is shown, set by StartPresentation and SwitchCurrentServer; a
		/// Disconnected message for this ID closes the open presentation.
		/// </summary>
		internal int active_presentation_id;
		/// <summary>
		/// Set when AppClose is handled; after that, Disconnected messages are dropped without
		/// notifying the form or UI.
		/// </summary>
		private bool appClosing = false;
		internal DataManipulation dataManipulation;
		/// <summary>
		/// Per-server folder of the loaded presentation, set in LoadPresentation as the
		/// presentations folder of the options plus the name without extension.
		/// </summary>
		string[] dirPresent = new string[6];
		// Pfade des geladenen Praesis auf dem Clienten
		string[] xmlFile = new string[6];

		/// <summary>
		/// Queue read by Start; every request method below posts into it.
		/// </summary>
		private StaticMsgQueue q;
		/// <summary>
		/// Message type to handler delegate, filled once by InitEventTable.
		/// </summary>
		private Hashtable mEventTable;

		/// <summary>
		/// Counts running dispatch loops across Controlling and DataManipulation; each loop
		/// increments on entry and decrements on exit, with Interlocked, as they run on their own
		/// threads.
		/// </summary>
		internal static int ThreadCount = 0;

		/// <summary>
		/// The event table and queue are built first, and UI must already carry optionData because
		/// it is handed on to the presentation form; DataManipulation starts its own thread inside
		/// its constructor.
		/// </summary>
		internal Controlling(mainUI UI)
		{
			InitEventTable();
			q = new StaticMsgQueue();
			this.UI = UI;
			dataManipulation = new DataManipulation(this);
			presentationForm = new formPresentation(this, UI.optionData);
		}

		/// <summary>
		/// Posts a message that was built elsewhere straight into this object's queue.
		/// </summary>
		public void SendMessage(MessageBase msg)
		{
			q.SendMessage(msg);
		}

		/// <summary>
		/// Runs only from the Connect case of ProcessConnection, so on the loop's thread. Example:
		/// connecting IDs 0 and then 3 leaves maxServerID at 3; an ID of 6 or more returns without
		/// creating anything.
		/// </summary>
		internal void InitConnection(int serverID, string hostIp, int port, string userName, string pathToStoreFile)
		{
			if (serverID >= this.serverLimit)
			{
				// overflow limit reached -> reject message!
				return;
			}

			net[serverID] = new NetworkComponent(serverID, hostIp, port, userName, this, pathToStoreFile);

			if (serverID > maxServerID)
			{
				maxServerID = serverID;
			}
		}

		/// <summary>
		/// Blocks the calling thread for as long as the hub runs, taking messages one at a time and
		/// releasing each slot after its handler returns; ThreadCount counts this loop while it
		/// runs.
		/// </summary>
		internal void Start()
		{
			IsStarted = true;
			System.Threading.Interlocked.Increment(ref ThreadCount);
			
			while (IsStarted)
			{

				MessageBase m = q.ReceiveMessage();
				
				MessageBase.DispatchMessage(m, this);
				StaticMsgQueue.ReleaseMsgSlot(m);
			}
			System.Threading.Interlocked.Decrement(ref ThreadCount);
		}

		/// <summary>
		/// Asks the server's network component to close; "UserDisconnect" travels in
		/// disconnectMessage, unlike Disconnected, which carries the reason it is given.
		/// </summary>
		internal void Disconnect(int serverID)
		{
			Connection msg = (Connection)StaticMsgQueue.RequestMsgSlot(typeof(Connection));
			msg.Action = Connection.ConnectionAction.Disconnect;
			msg.disconnectMessage = "UserDisconnect";
			msg.serverID = serverID;
			
			q.SendMessage(msg);
			StaticMsgQueue.ReleaseMsgSlot(msg);
		}

		/// <summary>
		/// Reports a lost connection; the handler passes it to the form and UI and may close the
		/// active presentation.
		/// </summary>
		internal void Disconnected(int serverID)
		{
			Connection msg = (Connection)StaticMsgQueue.RequestMsgSlot(typeof(Connection));
			msg.Action = Connection.ConnectionAction.Disconnected;
			msg.serverID = serverID;
			
			q.SendMessage(msg);
			StaticMsgQueue.ReleaseMsgSlot(msg);
		}
		internal void Disconnected(int serverID, string reason)
		{
			Connection msg = (Connection)StaticMsgQueue.RequestMsgSlot(typeof(Connection));
			msg.Action = Connection.ConnectionAction.Disconnected;
			msg.serverID = serverID;
			msg.disconnectMessage = reason;
			
			q.SendMessage(msg);
			StaticMsgQueue.ReleaseMsgSlot(msg);
		}

		private void CloseConnection(int serverID)
		{
			Connection msg = (Connection)StaticMsgQueue.RequestMsgSlot(typeof(Connection));

			msg.Action = Connection.ConnectionAction.CloseConnection;
			msg.serverID = serverID;
			
			q.SendMessage(msg);
			StaticMsgQueue.ReleaseMsgSlot(msg);
		}

		/// <summary>
		/// The handler first creates the NetworkComponent from these fields, then forwards this
		/// same message to it.
		/// </summary>
		internal void Connect(int serverID, string serverIP, int serverPort, string UserID, string dstDir)
		{
			Connection msg = (Connection)StaticMsgQueue.RequestMsgSlot(typeof(Connection));
			msg.Action = Connection.ConnectionAction.Connect;
			msg.serverID = serverID;
			msg.hostIP = serverIP;
			msg.port = serverPort;
			msg.userName = UserID;
			msg.pathToStoreFile = dstDir;
			
			q.SendMessage(msg);
			StaticMsgQueue.ReleaseMsgSlot(msg);
		}

		/// <summary>
		/// Only forwarded to the UI.
		/// </summary>
		internal void Connected(int serverID)
		{
			Connection msg = (Connection)StaticMsgQueue.RequestMsgSlot(typeof(Connection));
			msg.Action = Connection.ConnectionAction.Connected;
			msg.serverID = serverID;
			
			q.SendMessage(msg);
			StaticMsgQueue.ReleaseMsgSlot(msg);
		}

		internal void ShowDrawing(int serverID)
		{
			Drawings msg = (Drawings)StaticMsgQueue.RequestMsgSlot(typeof(Drawings));
			msg.Action = Drawings.DrawingAction.Show;
			msg.serverID = serverID;
			
			q.SendMessage(msg);
			StaticMsgQueue.ReleaseMsgSlot(msg);
		}

		internal void HideDrawing(int serverID)
		{
			Drawings msg = (Drawings)StaticMsgQueue.RequestMsgSlot(typeof(Drawings));
			msg.Action = Drawings.DrawingAction.Hide;
			msg.serverID = serverID;
			
			q.SendMessage(msg);
			StaticMsgQueue.ReleaseMsgSlot(msg);
		}

		/// <summary>
		/// Skips the queue: sends on the caller's thread straight to that server's component, so
		/// net[msg.serverID] must already exist.
		/// </summary>
		internal void SendDrawing(SendDrawing msg)
		{
			net[msg.serverID].SendMessage(msg);

			StaticMsgQueue.ReleaseMsgSlot(msg);
		}

		/// <summary>
		/// When the handler runs with IsStartSimultaneously set, every ready context is closed, not
		/// only this server's.
		/// </summary>
		internal void StopPresentation(int serverID, bool IsOffline)
		{
			PresentationMsg msg = (PresentationMsg)StaticMsgQueue.RequestMsgSlot(typeof(PresentationMsg));
			msg.Action = PresentationMsg.PresentationAction.ClosePresentation;
			msg.serverID = serverID;
			msg.IsOffline = IsOffline;
			
			q.SendMessage(msg);
			StaticMsgQueue.ReleaseMsgSlot(msg);
		}

		internal void PresentationList(int serverID, string presentations)
		{
			PresentationMsg msg = (PresentationMsg)StaticMsgQueue.RequestMsgSlot(typeof(PresentationMsg));
			msg.Action = PresentationMsg.PresentationAction.PresentationList;
			msg.serverID = serverID;
			msg.presentation = presentations;
			
			q.SendMessage(msg);
			StaticMsgQueue.ReleaseMsgSlot(msg);
		}

		internal void LoadPresentation(int serverID, string presentation, bool IsOffline)
		{
			PresentationMsg msg = (PresentationMsg)StaticMsgQueue.RequestMsgSlot(typeof(PresentationMsg));
			msg.Action = PresentationMsg.PresentationAction.LoadPresentation;
			msg.serverID = serverID;
			msg.presentation = presentation;
			msg.IsOffline = IsOffline;
			
			q.SendMessage(msg);
			StaticMsgQueue.ReleaseMsgSlot(msg);
		}

		/// <summary>
		/// With startPresentation true and IsStartSimultaneously set, the handler also loads the
		/// presentations selected on the other tabs.
		/// </summary>
		internal void LoadPresentation(int serverID, string presentation, bool IsOffline, bool startPresentation)
		{
			PresentationMsg msg = (PresentationMsg)StaticMsgQueue.RequestMsgSlot(typeof(PresentationMsg));
			msg.Action = PresentationMsg.PresentationAction.LoadPresentation;
			msg.serverID = serverID;
			msg.presentation = presentation;
			msg.IsOffline = IsOffline;
			msg.startPresentation = startPresentation;
			
			q.SendMessage(msg);
			StaticMsgQueue.ReleaseMsgSlot(msg);
		}
		/// <summary>
		/// Also records the XML path in xmlFile; StartPresentation later loops over xmlFile to
		/// decide which servers receive their own start message.
		/// </summary>
		internal void PresentationReady(int serverID, string path, string xmlFile)
		{
			PresentationMsg msg = (PresentationMsg)StaticMsgQueue.RequestMsgSlot(typeof(PresentationMsg));
			msg.Action = PresentationMsg.PresentationAction.PresentationReady;
			msg.serverID = serverID;
			msg.path = path;
			msg.xml = this.xmlFile[msg.serverID] = xmlFile;
			
			q.SendMessage(msg);
			StaticMsgQueue.ReleaseMsgSlot(msg);
		}
		internal void StartPresentation(int serverID, bool IsOffline, bool continuePresentation)
		{
			PresentationMsg msg = (PresentationMsg)StaticMsgQueue.RequestMsgSlot(typeof(PresentationMsg));
			msg.Action = PresentationMsg.PresentationAction.StartPresentation;
			msg.serverID = serverID;
			msg.continuePresentation = continuePresentation;
			msg.IsOffline = IsOffline;
			q.SendMessage(msg);
			StaticMsgQueue.ReleaseMsgSlot(msg);
		}

		/// <summary>
		/// GotoSlide, Next and Prev go to the server's network component, while GoToSlideClient
		/// goes to the presentation form.
		/// </summary>
		internal void GotoSlide(int serverID, int slide)
		{
			Navigation msg = (Navigation)StaticMsgQueue.RequestMsgSlot(typeof(Navigation));
			msg.Action = Navigation.NavigationAction.GotoSlide;
			msg.serverID = serverID;
			msg.Slide = slide;
			
			q.SendMessage(msg);
			StaticMsgQueue.ReleaseMsgSlot(msg);
		}

		internal void GoToSlideClient(int serverID, int slide)
		{
			Navigation msg = (Navigation)StaticMsgQueue.RequestMsgSlot(typeof(Navigation));
			msg.Action = Navigation.NavigationAction.GoToSlideClient;
			msg.serverID = serverID;
			msg.Slide = slide;
			
			q.SendMessage(msg);
			StaticMsgQueue.ReleaseMsgSlot(msg);
		}

		internal void Next(int serverID)
		{
			Navigation msg = (Navigation)StaticMsgQueue.RequestMsgSlot(typeof(Navigation));
			msg.Action = Navigation.NavigationAction.Next;
			msg.serverID = serverID;
			
			q.SendMessage(msg);
			StaticMsgQueue.ReleaseMsgSlot(msg);
		}

		internal void Prev(int serverID)
		{
			Navigation msg = (Navigation)StaticMsgQueue.RequestMsgSlot(typeof(Navigation));
			msg.Action = Navigation.NavigationAction.Prev;
			msg.serverID = serverID;
			
			q.SendMessage(msg);
			StaticMsgQueue.ReleaseMsgSlot(msg);
		}

		internal void Delete(int serverID, int slide)
		{
			Drawings msg = (Drawings)StaticMsgQueue.RequestMsgSlot(typeof(Drawings));
			msg.Action = Drawings.DrawingAction.Delete;
			msg.serverID = serverID;
			msg.Slide = slide;
			
			q.SendMessage(msg);
			StaticMsgQueue.ReleaseMsgSlot(msg);
		}

		internal void DeleteAll(int serverID)
		{
			Drawings msg = (Drawings)StaticMsgQueue.RequestMsgSlot(typeof(Drawings));
			msg.Action = Drawings.DrawingAction.DeleteAll;
			msg.serverID = serverID;
			
			q.SendMessage(msg);
			StaticMsgQueue.ReleaseMsgSlot(msg);
		}

		/// <summary>
		/// Starts shutdown; see ProcessApplicationMsg for the order in which it is handled.
		/// </summary>
		internal void AppClose()
		{
			ApplicationMsg msg = (ApplicationMsg)StaticMsgQueue.RequestMsgSlot(typeof(ApplicationMsg));
			msg.Action = ApplicationMsg.ApplicationAction.AppClose;
			
			q.SendMessage(msg);
			StaticMsgQueue.ReleaseMsgSlot(msg);
		}

		/// <summary>
		/// Reports downloaded files; DataManipulation removes them from its pending list.
		/// </summary>
		internal void NewFile(int serverID, string[] files)
		{
			DataManipulationMsg msg = (DataManipulationMsg)StaticMsgQueue.RequestMsgSlot(typeof(DataManipulationMsg));
			msg.Action = DataManipulationMsg.DataManipulationAction.NewFile;
			msg.serverID = serverID;
			msg.fileNames = files;

			q.SendMessage(msg);
			StaticMsgQueue.ReleaseMsgSlot(msg);
		}

		/// <summary>
		/// Copies the fileList entries from startIdx to the end. Example: 5 entries and startIdx 3
		/// give an array of 2 holding entries 3 and 4; startIdx equal to Count gives an empty
		/// array, and it must not exceed Count.
		/// </summary>
		internal void GetPicture(int serverID, string presentation, ArrayList fileList, int startIdx)
		{
			DataManipulationMsg msg = (DataManipulationMsg)StaticMsgQueue.RequestMsgSlot(typeof(DataManipulationMsg));
			msg.Action = DataManipulationMsg.DataManipulationAction.GetPicture;
			msg.serverID = serverID;
			msg.fileNames = new string [fileList.Count - startIdx];

			for (int i = startIdx; i < fileList.Count; i++)
			{
				msg.fileNames[i - startIdx] = (string) fileList[i];
			}
			msg.presentationName = presentation;

			q.SendMessage(msg);
			StaticMsgQueue.ReleaseMsgSlot(msg);
		}

		/// <summary>
		/// The handler passes the text on to the UI.
		/// </summary>
		internal void MissingFiles(int serverID, string message)
		{
			DataManipulationMsg msg = (DataManipulationMsg)StaticMsgQueue.RequestMsgSlot(typeof(DataManipulationMsg));
			msg.Action = DataManipulationMsg.DataManipulationAction.MissingFiles;
			msg.message = message;
			
			q.SendMessage(msg);
			StaticMsgQueue.ReleaseMsgSlot(msg);
		}

		#region Dispatch functions
		//
		//	Dispatch Stuff
		//

		//
		//	Server switching
		//
		internal void SwitchCurrentServer(int newServerID)
		{
			// The handler tells the form first and then makes newServerID the active presentation
			// ID.
			ServerMsg msg = (ServerMsg)StaticMsgQueue.RequestMsgSlot(typeof(ServerMsg));
			msg.Action = ServerMsg.ServerMsgAction.SwitchCurrentServer;
			msg.serverID = newServerID;
			q.SendMessage(msg);
			StaticMsgQueue.ReleaseMsgSlot(msg);
		}
		public Hashtable EventTable
		{
			get
			{
				return mEventTable;
			}
		}

		/// <summary>
		/// Hashtable.Add throws on a repeated key, so each of the eight message types is registered
		/// only once.
		/// </summary>
		private void InitEventTable()
		{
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

		/// <summary>
		/// Show, Hide, Delete and DeleteAll are all forwarded to the server's network component;
		/// any other action is ignored.
		/// </summary>
		public void ProcessDrawings(MessageBase m)
		{
			Drawings msg = (Drawings)m;
			switch (msg.Action)
			{
				case Drawings.DrawingAction.Delete:
					net[msg.serverID].SendMessage(m);
					break;
				case Drawings.DrawingAction.DeleteAll:
					net[msg.serverID].SendMessage(m);
					break;
				case Drawings.DrawingAction.Hide:
				case Drawings.DrawingAction.Show:
					net[msg.serverID].SendMessage(m);
					break;

			}
		}

		public void ProcessSendDrawing(MessageBase m)
		{
			net[m.serverID].SendMessage(m);
		}

		public void ProcessConnection(MessageBase m)
		{
			Connection msg = (Connection)m;
			switch (msg.Action)
			{
				case Connection.ConnectionAction.Connect:
					InitConnection(msg.serverID, msg.hostIP, msg.port, msg.userName, msg.pathToStoreFile);
					// The check mirrors InitConnection: beyond the limit no component was created,
					// so nothing is sent.
					if (msg.serverID < this.serverLimit)
						this.net[msg.serverID].SendMessage(m);
					break;
				case Connection.ConnectionAction.Connected:
					UI.SendMessage(msg);
					break;
				case Connection.ConnectionAction.Disconnect:
					net[msg.serverID].SendMessage (msg);
					break;
				case Connection.ConnectionAction.Disconnected:
					// Closing connections during shutdown produces disconnect notices; these are
					// skipped once AppClose has run.
					if (appClosing)
						return;
					this.presentationForm.SendMessage(msg);
					this.UI.SendMessage(msg);
					// The presentation is closed only when a context is open and the lost server
					// is the active one.
					if (this.presentationForm.currentContext != null)
						if (this.active_presentation_id == msg.serverID)
							this.presentationForm.ClosePresentation(msg.serverID);
					break;
				case Connection.ConnectionAction.CloseConnection:
					break;
			}
		}

		public void ProcessNavigation(MessageBase m)
		{
			Navigation msg = (Navigation)m;
			switch (msg.Action)
			{
				case Navigation.NavigationAction.GoToSlideClient:
					this.presentationForm.SendMessage(m);
					break;
				case Navigation.NavigationAction.GotoSlide:
				case Navigation.NavigationAction.Next:
				case Navigation.NavigationAction.Prev:
					net[msg.serverID].SendMessage(m);
					break;
				case Navigation.NavigationAction.ServerPresentationStarted:
					break;
			}
		}
		/// <summary>
		/// Derives the folder from the file name. Example: "Lecture.ppt" gives
		/// "&lt;folder&gt;\Lecture\" and the XML path "&lt;folder&gt;\Lecture\Lecture.xml". The
		/// folder is created if it does not exist, a connected server's component is pointed at it,
		/// and it is written into msg.path so that DataManipulation and the form receive it.
		/// </summary>
		private void LoadPresentation(PresentationMsg msg)
		{
			// cut away .ppt
			DataManipulation.loadedPresentations[msg.serverID] = Path.GetFileNameWithoutExtension(msg.presentation);
			// Downloads go to the presentations folder of the options, where the viewer tabs
			// list and delete them: "Lecture.ppt" gives "<folder>\Lecture\".
			dirPresent[msg.serverID] = UI.optionData.filepath + "\\" + DataManipulation.loadedPresentations[msg.serverID] + "\\"; // a path has no extension
			this.xmlFile[msg.serverID] = dirPresent[msg.serverID] + DataManipulation.loadedPresentations[msg.serverID]+ ".xml";
			Directory.CreateDirectory(dirPresent[msg.serverID]);
			
			// Offline or viewer tabs have no network component.
			if (net[msg.serverID] != null)
				net[msg.serverID].ChangeWorkingDirectory(dirPresent[msg.serverID]);
			
			msg.path = dirPresent[msg.serverID];
			this.dataManipulation.SendMessage(msg);
			this.presentationForm.SendMessage(msg);
		}
		/// <summary>
		/// Loads the requested presentation, then for every other tab that is connected, or is a
		/// viewer while IncludeViewers is set, builds a load request from that tab's selected
		/// presentation. Viewer layouts are loaded offline. The requests are handled directly
		/// instead of going through the queue.
		/// </summary>
		private void LoadAllPresentations(PresentationMsg msg)
		{
			LoadPresentation (msg);

			for (int i = 0; i < xmlFile.Length; i++)
			{
				if (i != msg.serverID && UI.tabs[i] != null)
				{
					if (this.UI.tabs[i].connected == true || (this.UI.tabs[i].IsViewer==true && UI.optionData.IncludeViewers))
					{
						PresentationMsg pmsg = (PresentationMsg)StaticMsgQueue.RequestMsgSlot(typeof(PresentationMsg));
						pmsg.Action = PresentationMsg.PresentationAction.LoadPresentation;
						if (this.UI.tabs[i] is tabPageLayoutViewer)
							pmsg.IsOffline = true;
						pmsg.presentation = ((ITabPage)this.UI.tabs[i]).SelectedPresentation;
						pmsg.serverID = i;
						this.LoadPresentation (pmsg);
						StaticMsgQueue.ReleaseMsgSlot (pmsg);
					}
				}
			}
		}

		public void ProcessPresentationMsg(MessageBase m)
		{
			PresentationMsg msg = (PresentationMsg)m;

			switch (msg.Action)
			{
				case PresentationMsg.PresentationAction.PresentationList:
					UI.SendMessage(msg);
					break;
				case PresentationMsg.PresentationAction.ClosePresentation:
					// With simultaneous start, each ready context is closed: its server is told if
					// it is connected, and the context is marked not ready and reinitialised.
					// Otherwise only the message's server is closed; the form and UI are told
					// either way.
					if (this.UI.optionData.IsStartSimultaneously)
					{
						for (int i = 0; i < presentationForm.contexts.Length; i++) // 0 is Controller!!
						{
							if (this.presentationForm.contexts[i].PresentationReady == true)
							{
								if (net[i] != null && this.UI.tabs[i].connected == true)
									net[i].SendMessage(m);
							
								this.presentationForm.contexts[i].PresentationReady = false;
								this.presentationForm.contexts[i].ReinitContext();
							}
						}
					}
					else
						if (this.presentationForm.contexts[msg.serverID].PresentationReady == true)
						{
							if (net[msg.serverID] != null && this.UI.tabs[msg.serverID].connected == true)
								net[msg.serverID].SendMessage(m);
							
							this.presentationForm.contexts[msg.serverID].PresentationReady = false;
							this.presentationForm.contexts[msg.serverID].ReinitContext();
						}
					this.presentationForm.SendMessage (m);
					this.UI.SendMessage(m);
					break;
				case PresentationMsg.PresentationAction.LoadPresentation:
					// Loading every tab needs both the option and the flag on the message.
					if (UI.optionData.IsStartSimultaneously == true && msg.startPresentation==true)
						LoadAllPresentations(msg);
					else
						LoadPresentation(msg);
					break;
				case PresentationMsg.PresentationAction.StartPresentation:
					// Records the active server before notifying the UI and form. For an online
					// start that is not a continuation, every server with a recorded XML path and
					// a connected tab gets its own start message, with the name rebuilt from the
					// XML path: "...\Lecture\Lecture.xml" gives "Lecture.ppt".
					this.active_presentation_id = msg.serverID;
					
					this.UI.SendMessage(msg);
					
					this.presentationForm.SendMessage(msg);
					if (msg.IsOffline == false)
						for (int i = 0; i < this.xmlFile.Length; i++)
						{
							if (xmlFile[i] != null)
							{
								string p = Path.GetFileNameWithoutExtension(xmlFile[i]) + ".ppt";
								msg.presentation = p;
								if (msg.continuePresentation == false && this.UI.tabs[i].connected == true)
								{
									PresentationMsg pmsg = (PresentationMsg)StaticMsgQueue.RequestMsgSlot(typeof(PresentationMsg));
									pmsg.Action = PresentationMsg.PresentationAction.StartPresentation;
									pmsg.presentation = p;
									pmsg.serverID = i;
							
							
									net[i].SendMessage(pmsg);
									StaticMsgQueue.ReleaseMsgSlot(pmsg);
								}
							}
						}
					
					break;
				case  PresentationMsg.PresentationAction.PresentationReady:
					this.UI.SendMessage (m);
						
					this.presentationForm.SendMessage (m);
					break;
			}
		}

		/// <summary>
		/// appClosing is set first so that disconnects caused by the shutdown are ignored. Then
		/// DataManipulation, each existing network component up to maxServerID, the form and the UI
		/// are told, and clearing IsStarted ends Start's loop after this message.
		/// </summary>
		public void ProcessApplicationMsg(MessageBase m)
		{
			ApplicationMsg msg = (ApplicationMsg)m;
			if (msg.Action == ApplicationMsg.ApplicationAction.AppClose)
			{
				appClosing = true;
				dataManipulation.SendMessage(msg);
				for (int i = 0; i <= maxServerID; i++)
				{
					if (net[i] != null)
						net[i].SendMessage(msg);
				}
				this.presentationForm.SendMessage(msg);
				this.UI.SendMessage(msg);
				IsStarted = false;
			}
		}

		/// <summary>
		/// Arrived files go to DataManipulation, download requests go to the server's network
		/// component, and missing-file reports go to the UI.
		/// </summary>
		public void ProcessDataManipulationMsg(MessageBase m)
		{
			DataManipulationMsg msg = (DataManipulationMsg)m;
			switch (msg.Action)
			{
				case DataManipulationMsg.DataManipulationAction.NewFile:
					dataManipulation.SendMessage(msg);
					break;
				case DataManipulationMsg.DataManipulationAction.GetPicture:
					net[msg.serverID].SendMessage(msg);
					break;
				case DataManipulationMsg.DataManipulationAction.MissingFiles:
					UI.SendMessage(msg);
					break;
			}
		}


		public void ProcessServerMsg(MessageBase m)
		{
			ServerMsg msg = (ServerMsg)m;
			switch (msg.Action)
			{
				case ServerMsg.ServerMsgAction.SwitchCurrentServer:
					this.presentationForm.SendMessage(msg);
					this.active_presentation_id = msg.serverID;
					break;
			}
		}
		#endregion

	}

}
