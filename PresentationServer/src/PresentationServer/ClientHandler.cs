/*
 * Serves one connected presentation client over a socket. After a handshake and an initial
 * Connection message, each later message read from the stream is queued and then handled on a
 * background thread. That thread looks up a handler by the message's runtime type, and the handler
 * either acts on the main form or writes a reply to the same stream. Start must be called after
 * construction, because it opens the reader and writer and starts the thread. When the queue
 * yields null or a handler throws, the user is marked disconnected on the window's thread, and
 * AbortThread closes the streams and removes this handler from the form's client container.
 */
using System;
using System.Data;
using System.Threading;
using System.Net.Sockets;
using System.IO;
using Sollevo;
using System.Collections;
namespace PresentationServer
{
	/// <summary>
	/// The ClientHandler class
	/// </summary>
	internal class  ClientHandler : MessageProcessor
	{
		internal Socket skt;
		internal System.Threading.Thread thread; 
		internal NetworkStream ns;
		internal aTcpClient tcp;
		internal BinaryWriter bw;
		internal BinaryReader br;
		internal DateTime dt; 
		internal string mUser;
		/// <summary>
		/// Set from GetHashCode in the constructor; AbortThread uses it as the key to remove this
		/// handler from the parent's client container.
		/// </summary>
		internal int clientID;
		internal mainForm mParent;
		/// <summary>
		/// Carries messages from ReadMessage to HandleClient: ReadMessage puts them in and the
		/// client thread takes them out.
		/// </summary>
		private  StaticMsgQueue q;

		
		
	
		/// <summary>
		/// Does not write to the network; it only enqueues the message for HandleClient to dispatch
		/// on the client thread.
		/// </summary>
		internal void SendMessage(MessageBase msg)
		{
			
			q.SendMessage(msg);
		   
		}


		private bool IsCloseConnection = false;
		private bool connected = false;
	
		/// <summary>
		/// The thread is created here but only started in Start, after the writer exists, so
		/// handlers that reply through bw find it set. As a background thread, it does not keep the
		/// process alive.
		/// </summary>
		internal ClientHandler(	Socket socket,mainForm parent)
		{
			
			skt=socket;
			mParent=parent;
			InitEventTable();
			q = new StaticMsgQueue();
			thread = new Thread(new ThreadStart(HandleClient));       
			thread.Name = "Client thread";
			thread.IsBackground=true;
			clientID=GetHashCode();
			mUser="";
			
		}
		internal void Start()
		{ 
			tcp = new aTcpClient();
			tcp.ClientSocket = skt; 

			ns = tcp.GetStream();
			br = new BinaryReader(ns); 
			bw = new BinaryWriter(ns);  
			thread.Start();    
		} 

		/// <summary>
		/// Returns false when the handshake string is wrong, the first message is not a Connection,
		/// or a later read yields null. For example, the client sends "proba", the server echoes
		/// "proba", and then a Connection message must follow.
		/// </summary>
		internal bool ReadMessage() 
		{ 
			MessageBase m;
			
			if (!connected) 
			{ 
				string str = br.ReadString(); 
				if (str != "proba") 
					return false;
				bw.Write("proba"); 
				bw.Flush(); 
				m= MessageBase.ReadMessage(0, br); 
				if (!(m is Sollevo.Connection)) 
				{ 
					AbortThread(); 
					return false;
				}             
				// The first Connection is dispatched right here on the caller's thread, so its
				// reply is written before connected is set and before any queued message is
				// handled.
				MessageBase.DispatchMessage(m, this);   
				StaticMsgQueue.ReleaseMsgSlot(m);  
				connected = true; 
			} 
			else 
			{ 
				
				m= MessageBase.ReadMessage(0, br);
				if(m == null) 
					return false; 
				// Queuing instead of dispatching lets the caller go back to reading while handling
				// runs on the client thread.
				SendMessage(m);
				StaticMsgQueue.ReleaseMsgSlot(m); 
			} 
			return true; 
		} 

		private  void HandleClient()
		{
			try
			{
				// The loop also ends when the queue returns null or a handler throws.
				while(!IsCloseConnection)
				{
					MessageBase m = q.ReceiveMessage(); 
					if( m == null ) 
						break;            
					MessageBase.DispatchMessage(m, this);  
					StaticMsgQueue.ReleaseMsgSlot(m); 


				}
			}
			catch(Exception ex) 
			{
			
                mParent.statusBarPanel1.Text = ex.Message;
				// This overwrites the exception text just set, so the status bar shows only the
				// disconnect notice; the full exception goes to DumpException.
				mParent.statusBarPanel1.Text ="Client "+ mUser + " was disconnected "; 
                
				mainForm.DumpException(ex);
			}
			finally
			{
				try 
				{
					// The user list is a control of the window, changed on the window's thread.
					mParent.BeginInvoke(new System.Windows.Forms.MethodInvoker(this.UserDisconnected));
				} 
				catch {}

			  // Runs on both normal and failed exits, so the streams are closed and the handler is
			  // removed either way.
			  this.AbortThread();
			}

		}



		/// <summary>
		/// AbortThread attempts to close all connections, the socket and the networkStream
		///  </summary>
		internal void AbortThread()
		{
			try 
			{
				// The lock keeps Stop and the thread's own cleanup from interleaving; each close
				// is skipped if its field was never set.
				lock (this) 
				{
					if (br != null)   br.Close();   
					if (bw != null)   bw.Close();  
					if (ns != null)  ns.Close(); 
					if (this.tcp != null)
					this.tcp.Close();
					if (this.skt != null)
					this.skt.Close();
					this.InvalidateClient();
					this.mParent.clientContainer.Remove(this.clientID);
					this.q.ResetReaders();
				}
			}
			catch(Exception x) 
			{
				mainForm.DumpException(x);
			}
		}

		private void InvalidateClient()
		{

		}

		/// <summary>
		/// Signal the mainForm that an User disconnected
		/// </summary>
		  private void UserDisconnected()
		  {
			//find user in the arrays
			foreach(User u in this.mParent.arrUsers)
			{
			  // Every user whose name equals mUser is marked disconnected and has one combo box
			  // entry removed. i counts the items before the first match; for example, items
			  // ["ann","bob"] with user "bob" give i = 1.
			  if(u.userName == this.mUser)
			  {
				  u.IsConnected =false;
				  int i =0;
				  foreach(string s in this.mParent.comboBoxDisconnect.Items)
				  {
					if(u.userName == s)
					  break;
					  i++;
				  }
				  this.mParent.comboBoxDisconnect.Items.RemoveAt(i);
				  this.mParent.comboBoxDisconnect.Refresh();
			  } 
			}
		  }
	




		internal void Stop()
		{
			this.AbortThread();
		}

		/// <summary>
		/// Maps each message type to its handler and is filled once in the constructor.
		/// Hashtable.Add throws on a duplicate key, so each type appears once.
		/// </summary>
		private Hashtable mEventTable;
		public Hashtable EventTable
		{
			get  
			{
				return mEventTable;
			}
		}

		private void InitEventTable()
		{
			mEventTable = new Hashtable();
			mEventTable.Add(typeof(Drawings),  new ProcessMessage( ProcessDrawings));
			mEventTable.Add(typeof(SendDrawing),  new ProcessMessage( ProcessSendDrawing));
			mEventTable.Add(typeof(Connection),        new ProcessMessage( ProcessConnection));
			mEventTable.Add(typeof(Navigation),        new ProcessMessage( ProcessNavigation));
			mEventTable.Add(typeof(PresentationMsg),        new ProcessMessage( ProcessPresentationMsg));
			mEventTable.Add(typeof(ApplicationMsg),        new ProcessMessage( ProcessApplicationMsg));
			mEventTable.Add(typeof(DataManipulationMsg),        new ProcessMessage( ProcessDataManipulationMsg));
			mEventTable.Add(typeof(ServerMsg),        new ProcessMessage( ProcessServerMsg));

		}

		internal  void ProcessDrawings( MessageBase m)
		{    

			Drawings d =(Drawings)m;

			// Hide and Show act only when the ShowDrawings option is on, and both then set
			// IsDrawingOn to true.
			switch(d.Action)
			{
				case Drawings.DrawingAction.Delete:
				mParent.formDrawing.DeleteDrawingFromSlide(d.Slide);
				return;
               
				case Drawings.DrawingAction.DeleteAll:
				mParent.formDrawing.DeleteAllDrawings();
				return;
				
				case Drawings.DrawingAction.Hide:
                if(mParent.formOptions.options.ShowDrawings)
					{
                    mParent.formDrawing.HideDrawing();
					mParent.IsDrawingOn=true;
					}
				return;
				
				case Drawings.DrawingAction.Show:
                   if(mParent.formOptions.options.ShowDrawings)
					{
                   mParent.formDrawing.Show();
                   mParent.formDrawing.ShowDrawing();
                   mParent.IsDrawingOn=true;
				   }
				return;
			}//switch

		}

		internal   void ProcessSendDrawing( MessageBase m)
		{    
			SendDrawing s =(SendDrawing)m;
			// Only the Point action is handled; any other drawing type is ignored.
			switch(s.Action)
			{
				case SendDrawing.DrawingType.Point:
				// Only the first drawData entry gets the slide number. Entries 0 to firstFreePt-1
				// each copy start point l, end point r, colour and pen size.
				mParent.drawData[0].slide = s.slide;
				for(int i=0;i<s.firstFreePt ; i++)
				{
					mParent.drawData[i].id_d = 1234;
					mParent.drawData[i].xStart = s.pts[i].l.X ; 
					mParent.drawData[i].yStart = s.pts[i].l.Y;
					mParent.drawData[i].xEnd = s.pts[i].r.X;
					mParent.drawData[i].yEnd = s.pts[i].r.Y;
					mParent.drawData[i].colorRGB.R = s.color.R;
					mParent.drawData[i].colorRGB.G = s.color.G;
					// Blue 255 is stored as 254, so colour (10,20,255) becomes (10,20,254); other
					// blue values are copied unchanged.
					if (s.color.B == 255) {
						mParent.drawData[i].colorRGB.B = 254;
                    }
					else
						mParent.drawData[i].colorRGB.B = s.color.B;
			
					mParent.drawData[i].sizePen = s.sizePen;
			
				}

				// The whole drawData array is passed on, tagged "Pnts".
				mParent.formDrawing.AddDrawing( "Pnts", mParent.drawData);
				
				break;

			}
			

		}

		internal  void ProcessConnection( MessageBase m)
		{       
			Connection c = (Connection)m;
			switch (c.Action)
			{ 
				case Connection.ConnectionAction.Connect:
				{
					//find the userName in the arrays and signal it connected

					User u = mParent.FindUser(c.userName);  
					// An unknown user is told so, and the client closes the connection.
					if (u == null)
					{
						// The rejection reuses the incoming message and is written straight to bw,
						// bypassing the queue.
						c.Action = Connection.ConnectionAction.Disconnect;
						c.disconnectMessage = "Unknown user.";
						c.SerializeMessage(this.bw);
						break;
					}

					u.IsConnected = true;
					mUser= u.userName;
					u.handler = this;
					//update the combobox 
					mParent.comboBoxDisconnect.Items.Add(c.userName);

					//sed the client the list with the generated prezentations

					PresentationMsg p = (PresentationMsg)StaticMsgQueue.RequestMsgSlot(typeof(PresentationMsg)); 
					// The checked items of checkedListBoxGenerated are sent as the presentation
					// list before the Connected reply.
					p.Action = PresentationMsg.PresentationAction.PresentationList;
					p.presentationList = new string[mParent.checkedListBoxGenerated.CheckedItems.Count];
					mParent.checkedListBoxGenerated.CheckedItems.CopyTo(p.presentationList,0);
					p.SerializeMessage(this.bw);
					StaticMsgQueue.ReleaseMsgSlot(p); 

					//send the client Connection message that server is ready with the needed info for choosing the current presentation 
					c.Init();
					c.useCount = 1;
					c.Action = Connection.ConnectionAction.Connected;
					c.presentationName = Path.GetFileName(mParent.activePresentation);
					c.presentationStarted = mParent.IsPresentationStarted;
					c.slide =mParent.currentSlide;
					c.SerializeMessage(this.bw);
				}
					break;
				// The remaining connection actions are accepted and ignored.
				case Connection.ConnectionAction.Connected:
					break;
				case Connection.ConnectionAction.Disconnect:
					break;
				case Connection.ConnectionAction.Disconnected:
					break;
				case Connection.ConnectionAction.CloseConnection:           
					break;
 
			}

		}
		internal  void ProcessNavigation( MessageBase m)
		{       
			Navigation n = (Navigation)m;
			switch (n.Action)
			{ 
				case Navigation.NavigationAction.Next:
				mParent.NextSlide();
				break;
				case Navigation.NavigationAction.Prev:
				mParent.PreviousSlide();
				break;
				case Navigation.NavigationAction.GotoSlide:
				mParent.GoToSlide(n.Slide);
				break;
				case Navigation.NavigationAction.GoToSlideClient:
					// GoToSlideClient is echoed back unchanged to this client instead of moving
					// the server's slides.
					n.SerializeMessage(this.bw);
					break;
				case Navigation.NavigationAction.ServerPresentationStarted:
					break;
			}
		}

		internal  void ProcessPresentationMsg( MessageBase m)
		{       
			PresentationMsg pres = (PresentationMsg)m;
			switch (pres.Action)
			{ 
				case PresentationMsg.PresentationAction.PresentationList:
				// A PresentationList request is echoed back exactly as received.
				pres.SerializeMessage(this.bw);
				break; 

				case PresentationMsg.PresentationAction.ClosePresentation:
			
				mParent.StopPresentation();

				break;

				case PresentationMsg.PresentationAction.StartPresentation:
					//open that presentation and start drawing
					if(pres.presentation.EndsWith(".ppt"))
					{
						// Only names ending in ".ppt" are considered. Each file in mParent.files
						// whose Name equals the requested name becomes the active presentation,
						// minimizes the window and is initialized.
						foreach(FileInfo f in mParent.files)
						{
							if(f.Name == pres.presentation)
							{
								mParent.activePresentation = f.FullName;
								mParent.WindowState = System.Windows.Forms.FormWindowState.Minimized;
								mParent.InitializePresentation(f.FullName,1);
							}
						}
					}

				break;

				case PresentationMsg.PresentationAction.LoadPresentation:
					break;
				case PresentationMsg.PresentationAction.PresentationReady:
					break;
				case PresentationMsg.PresentationAction.PresentationOfflineView:
					break;

			}

			}

		internal void  ProcessApplicationMsg( MessageBase m)
		{
			ApplicationMsg a = (ApplicationMsg)m;
			// The switch has no cases, so every ApplicationMsg is accepted and ignored.
			switch (a.Action)
			{
			}

		}


		internal  void ProcessDataManipulationMsg( MessageBase m)
		{       
			DataManipulationMsg d = (DataManipulationMsg)m;
			switch (d.Action)
			{ 
				case DataManipulationMsg.DataManipulationAction.NewFile:
				break;

				case DataManipulationMsg.DataManipulationAction.GetPicture:
				// GetPicture is answered by relabelling the same message as NewFile and writing it
				// back to the client.
				d.Action = DataManipulationMsg.DataManipulationAction.NewFile;
				d.SerializeMessage(this.bw);
				break;

			}
		}
		internal void ProcessServerMsg(MessageBase m)
		{
			ServerMsg sm = (ServerMsg)m;
			// SwitchCurrentServer, like any other action, has no effect here.
			switch(sm.Action)
			{
				case ServerMsg.ServerMsgAction.SwitchCurrentServer:
					break;
			}
		}
				
	}
}
