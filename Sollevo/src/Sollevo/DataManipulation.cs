/*
 * Runs a worker thread that makes sure a presentation's files are present in its per-server
 * folder, asking the server for any that are missing and reporting when none are pending. A
 * LoadPresentation message from Controlling sets the folder and the expected XML name; a missing
 * XML is requested online or reported offline. Once the XML is present, GetPresentationFiles reads
 * the slide and animation counts and queues each missing "n.JPG" and "Animn.jpg" in fileList.
 * NewFile messages remove arrived names, and an empty list triggers control.PresentationReady.
 * Controlling writes loadedPresentations before forwarding a load message.
 */
using System;
using System.Threading;
using System.Collections;
using System.Data;
using System.IO;

namespace Sollevo
{
	/// <summary>
	/// Zusammenfassung für DataManipulation.
	/// </summary>
	public class DataManipulation: MessageProcessor
	{
		/// <summary>
		/// Set to 1 by AppClose; the loop tests it only between messages.
		/// </summary>
		private int quit = 0;
		private Thread DMThread;
		private StaticMsgQueue q;
		private Hashtable mEventTable;

		/// <summary>
		/// Per-server folder with a trailing separator, copied from msg.path; file names are
		/// appended to it directly.
		/// </summary>
		internal static string[] dir = new string [6];
		/// <summary>
		/// Presentation name without extension, written by Controlling.LoadPresentation and used
		/// here to name download requests.
		/// </summary>
		internal static string[] loadedPresentations = new string [6];
		/// <summary>
		/// XML file name per server, sent with PresentationReady.
		/// </summary>
		private string[] xml = new string [6];
		private Controlling control;
		// Liste mit Dateien, die auf den Client warten
		private ArrayList[] fileList = new ArrayList [6];
		/// <summary>
		/// The worker thread starts at once and waits on the queue.
		/// </summary>
		public DataManipulation(Controlling control)
		{
			this.control = control;
			InitEventTable();
			q = new StaticMsgQueue();
			DMThread = new Thread(new ThreadStart(dmThread));
			DMThread.Start();
		}


		private void dmThread()
		{
			Interlocked.Increment(ref Controlling.ThreadCount);
			
			while (quit == 0)
			{
				
				MessageBase m = q.ReceiveMessage();

				MessageBase.DispatchMessage(m, this);
				StaticMsgQueue.ReleaseMsgSlot(m);
			}
			Interlocked.Decrement(ref Controlling.ThreadCount);
		}

		private void GoToSlide(int slide, string presentation,int server)
		{
		}



		/// <summary>
		/// Controlling's loop posts here, and the handling happens on DMThread.
		/// </summary>
		internal void SendMessage(MessageBase msg)
		{
			q.SendMessage(msg);
		}


		#region Dispatch functions
		//
		//	Dispatch Stuff
		//
		public Hashtable EventTable
		{
			get
			{
				return mEventTable;
			}
		}

		/// <summary>
		/// Registers the same eight types as Controlling; only the presentation, application and
		/// data-manipulation handlers do anything.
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
		/// Any failure while reading the XML, its "Presentation info" table or the counts returns
		/// with nothing requested. Example: 10 slides and 3 animations set the progress range to
		/// 14, which includes one step for the XML. When offline, the first missing file is
		/// reported and stops the check.
		/// </summary>
		private void GetPresentationFiles(int serverID, string xmlFile, bool IsOffline)
		{
			DataSet ds = new DataSet();
			int countAnimFiles = 0;
			int countSlideFiles = 0;
			tabPageLayout layout = this.control.UI.tabs[serverID] as tabPageLayout;
			try
			{
				ds.ReadXml(dir[serverID] + xmlFile);
				countSlideFiles = (int)ds.Tables["Presentation info"].Rows[0]["CountSlides"];
				countAnimFiles = (int)ds.Tables["Presentation info"].Rows[0]["CountAnims"];
				if (layout != null)
					layout.InitProgressBarUI(0, countSlideFiles + countAnimFiles + 1);
			}
			catch (Exception)
			{
				return;
			}
			// Marks where this call's additions begin, so the request carries only new names.
			int startIdx = fileList[serverID].Count;
			for (int i = 0; i < countSlideFiles; i++)
			{
				// Testen, ob existieren und runterladen
				string fileName = Convert.ToString(i + 1) + ".JPG";
				if (!File.Exists(dir[serverID] + fileName))
				{
					if (IsOffline == true)
					{
						control.MissingFiles(serverID, "Slide file " + fileName + " is missing!");
						return;
					}
					else
						fileList[serverID].Add(fileName);
				}
				else
					if (IsOffline == false && layout != null)
					layout.UpdateProgressBarUI();
			}
			for (int i = 0; i < countAnimFiles; i++)
			{
				// Testen, ob existieren und runterladen
				string fileName = "Anim" + Convert.ToString(i + 1) + ".jpg";
				if (!File.Exists(dir[serverID] + fileName))
				{
					if (IsOffline == true)
					{
						control.MissingFiles(serverID, "Animation file " + fileName + " is missing!");
						return;
					}
					else
						fileList[serverID].Add(fileName);
				}
				else
					if (IsOffline == false && layout != null)
					layout.UpdateProgressBarUI();
			}
			// New names trigger a download request. If nothing was added and nothing is still
			// pending, the presentation is ready; names still pending from earlier wait for
			// NewFile.
			if (fileList[serverID].Count - startIdx > 0)
				control.GetPicture(serverID, loadedPresentations[serverID], fileList[serverID], startIdx);
			else if (fileList[serverID].Count == 0)
				control.PresentationReady(serverID, dir[serverID], xml[serverID]);

		}

		public void ProcessPresentationMsg(MessageBase m)
		{
			tabPageLayout layout;
			string filename, presentation_ppt;
			PresentationMsg msg = (PresentationMsg)m;
			switch (msg.Action)
			{
				case PresentationMsg.PresentationAction.LoadPresentation:
					layout = this.control.UI.tabs[msg.serverID] as tabPageLayout;
					presentation_ppt = msg.presentation; // must be .ppt
					dir[msg.serverID] = msg.path;
					// A fresh list on every load drops any names still pending from an earlier
					// load of this server.
					fileList[msg.serverID] = new ArrayList();
					filename = Path.GetFileNameWithoutExtension(presentation_ppt) + ".xml";
					xml[msg.serverID] = filename;
					if (!File.Exists(dir[msg.serverID] + filename))
					{
						if (msg.IsOffline == true)
							control.MissingFiles(msg.serverID, "Xml file of presentation is missing!");
						else
						{

							// The list was just reset, so this is 0 and only the XML is requested.
							int startIdx = fileList[msg.serverID].Count;
							fileList[msg.serverID].Add(filename);
							control.GetPicture(msg.serverID, loadedPresentations[msg.serverID], fileList[msg.serverID], startIdx);
							// hole datei filename in msg.path
						}
					}
					else
					{
						this.GetPresentationFiles(msg.serverID, filename, msg.IsOffline);
						// nothing to do here as long as the Xml is existing
						if (layout != null)
							layout.UpdateProgressBarUI();
					}
					break;
			}
		}

		public void ProcessApplicationMsg(MessageBase m)
		{
			ApplicationMsg msg = (ApplicationMsg)m;
			if (msg.Action == ApplicationMsg.ApplicationAction.AppClose)
				quit = 1;
		}

		public void ProcessDataManipulationMsg(MessageBase m)
		{
			DataManipulationMsg msg = (DataManipulationMsg)m;
			switch (msg.Action)
			{
				case DataManipulationMsg.DataManipulationAction.NewFile:
					// The cast requires that tab to be a tabPageLayout. For each arrived file, its
					// name is removed from the pending list; an arrived XML starts the image
					// check, and an empty list reports the presentation ready.
					tabPageLayout laytab = (tabPageLayout)this.control.UI.tabs[msg.serverID];
					for (int i = 0; i < msg.fileNames.Length; i++)
					{
						fileList[msg.serverID].Remove(msg.fileNames[i]);
						if (msg.fileNames[i].EndsWith(".xml"))
							GetPresentationFiles(msg.serverID, msg.fileNames[i], false);
						laytab.UpdateProgressBarUI();
						if (fileList[msg.serverID].Count == 0)
							control.PresentationReady(msg.serverID, dir[msg.serverID], xml[msg.serverID]);
					}
					break;
				case DataManipulationMsg.DataManipulationAction.GetPicture:
					break;
			}
		}

		public void ProcessDrawings(MessageBase m)
		{
		}

		public void ProcessSendDrawing(MessageBase m)
		{
		}

		public void ProcessConnection(MessageBase m)
		{
		}

		public void ProcessNavigation(MessageBase m)
		{
		}


		public void ProcessServerMsg(MessageBase m)
		{
		}

		#endregion



	}
}
