/*
 * Runs one client connection to a server, identified by serverID, on two threads. The write
 * thread, started by the constructor, takes each message from a StaticMsgQueue, runs its local
 * handler from EventTable, writes it to the socket while a writer is open, and releases its slot.
 * The first message must be a Connection Connect, because the loop continues only while connected.
 * Its handler opens the socket, does a string handshake and starts the read thread, which hands
 * each received message to Controlling. If either loop ends without its abort flag set, the
 * connection is torn down and Controlling is told; Reconnect starts fresh threads a limited number
 * of times.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Threading;
using System.Runtime.InteropServices;

namespace Sollevo
{
	internal class NetworkComponent:MessageProcessor
	{
		/// <summary>
		/// All eight message types are keys; only Connection and ApplicationMsg have handlers here,
		/// and the rest are just written out.
		/// </summary>
		private void InitEventTable()
		{
			mEventTable = new System.Collections.Hashtable();
			mEventTable.Add(typeof(Drawings), null);
			mEventTable.Add(typeof(SendDrawing), null);
			mEventTable.Add(typeof(Connection), new ProcessMessage(ProcessConnection));
			mEventTable.Add(typeof(Navigation), null);
			mEventTable.Add(typeof(PresentationMsg), null);
			mEventTable.Add(typeof(ApplicationMsg), new ProcessMessage(ProcessApplicationMsg));
			mEventTable.Add(typeof(DataManipulationMsg), null);
			mEventTable.Add(typeof(ServerMsg), null);
		}

		private int port;
		private long HostIp;
		private Socket serverSocket;
		/// <summary>
		/// Set by Connect and cleared by Disconnect; both loops stop once it is false.
		/// </summary>
		internal bool connected = false;
		/// <summary>
		/// The abort flags mark an intended stop, so the loops' finally blocks skip their own
		/// disconnect handling.
		/// </summary>
		internal bool IsAbortReadThread = false;
		internal bool IsAbortWriteThread = false;
		int serverID = 0;

		internal System.Threading.Thread readThread;
		internal System.Threading.Thread writeThread;
		internal NetworkStream fromServer;
		private IPAddress ip;
		private BinaryWriter bWriter;
		private BinaryReader bReader;
		private Controlling control;

		private string userName = "Bulgaria is the best!";
		private string disconnectMessage = null;
		internal string pathToStoreFile;
		private StaticMsgQueue q;

		internal NetworkComponent(int serverID, string HostIp, int port, string UserName, Controlling control, string pathToStoreFile)
		{
			InitEventTable();
			q = new StaticMsgQueue();
			this.serverID = serverID;
			// Stores the IPv4 address as a long through IPAddress.Address; malformed text throws
			// from Parse.
			this.HostIp = (IPAddress.Parse(HostIp)).Address;
			this.port = port;
			this.userName = UserName;
			this.control = control;
			this.pathToStoreFile = pathToStoreFile;
			// Created disarmed; the read loop arms it and disarms it when it ends.
			timerWakeUp = new System.Threading.Timer(new TimerCallback(TimerWakeUpHandler), null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
			readThread = new Thread(new ThreadStart(MessageReadLoop));
			writeThread = new Thread(new ThreadStart(MessageWriteLoop));
			// Only the write thread starts here and waits on the queue; the read thread starts
			// after a successful Connect.
			writeThread.Start();
		}
	
		internal void SendMessage(MessageBase msg)
		{
			q.SendMessage(msg);
		}

		internal System.Threading.Timer timerWakeUp;
		/// <summary>
		/// Timer callback: if the socket is still not connected after the timeout, closing it makes
		/// the blocking Connect call throw into its catch.
		/// </summary>
		private void StopConnectProcess(object o)
		{
			if(!serverSocket.Connected)
				serverSocket.Close();
		}

		internal class Coredll 
		{
			internal const int KEYEVENTF_EXTENDEDKEY=0x0001;
			internal const int KEYEVENTF_KEYUP=0x0002; //Key up flag
			[DllImportAttribute("coredll.dll", EntryPoint="keybd_event", SetLastError=true)]
			internal static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);
		}

		/// <summary>
		/// Sends a key-down and then a key-up of the same key code through the platform's
		/// keybd_event each time the timer fires.
		/// </summary>
		private void TimerWakeUpHandler(object state)
		{
			Coredll.keybd_event(0x45, 0x45, Coredll.KEYEVENTF_EXTENDEDKEY, 0);
			Coredll.keybd_event(0x45, 0x45, Coredll.KEYEVENTF_EXTENDEDKEY | Coredll.KEYEVENTF_KEYUP, 0);
		}

		private bool Connect()
		{
			connected = false;
			ip = new IPAddress(this.HostIp);
			serverSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			IPEndPoint remoteEndPoint = new IPEndPoint(ip, port);
			System.Threading.Timer timerStopConnect = null;
			try
			{
				// Gives the blocking connect 10000 ms before StopConnectProcess closes the socket.
				timerStopConnect = new System.Threading.Timer(new TimerCallback(StopConnectProcess), null, 10000, Timeout.Infinite);
				serverSocket.Connect(remoteEndPoint);
				connected = true;
				
				connectRetryCount = 0;
				fromServer = new NetworkStream(serverSocket);
				bReader = new BinaryReader(fromServer);
				bWriter = new BinaryWriter(fromServer);
				// Handshake: write a string, then block until the server sends any string back;
				// the reply itself is ignored.
				bWriter.Write("proba");
				bWriter.Flush();
				bReader.ReadString();
			}
			catch
			{
				// A refused connection or a failed handshake leaves nothing open.
				connected = false;
				serverSocket.Close();
				return false;
			}
			finally
			{
				if(timerStopConnect != null)
					timerStopConnect.Dispose();
			}
			return true;
		}

		private int connectRetryCount = 0;
		private int maxConnectRetryCount = 3;

		internal void ChangeWorkingDirectory(string dir)
		{
			pathToStoreFile = dir;
		}

		/// <summary>
		/// Does not connect by itself; the new write thread waits for a Connect message. The
		/// counter goes 0, 1, 2, 3, then calls return false until a successful Connect or
		/// ResetReconnectCounter sets it back to 0.
		/// </summary>
		internal bool Reconnect()
		{
			if(connectRetryCount >= maxConnectRetryCount)
			{
				return false;
			}
			connectRetryCount++;
			// A thread runs once, so the next Connect starts a new read loop; the write loop that a
			// Disconnect ended may run again.
			readThread = new Thread(new ThreadStart(MessageReadLoop));
			IsAbortWriteThread = false;
			writeThread = new Thread(new ThreadStart(MessageWriteLoop));
			writeThread.Start();
			return true;
		}

		internal void ResetReconnectCounter()
		{
			connectRetryCount = 0;
		}
		private void Disconnect(Connection msg)
		{
			if(connected)
			{
				if(bWriter != null)
					bWriter.Close();
				// The write loop serializes only through an open writer.
				bWriter = null;
				if(bReader != null)
					bReader.Close();
				if(fromServer != null)
					fromServer.Close();
				if(serverSocket != null)
				{
					serverSocket.Close();
					serverSocket = null;
				}
				connected = false;
				// Adds one unit to the queue semaphore, so a write loop blocked in ReceiveMessage
				// wakes, gets null from the empty queue and sees connected is false.
				q.ResetReaders();
			}
			// Controlling is told in every case, and gets the stored text only when a Disconnect
			// message started this.
			if(msg != null)
				control.Disconnected(serverID, disconnectMessage);			
			else
				control.Disconnected(serverID);			
		}

		private void MessageWriteLoop()
		{
			Interlocked.Increment(ref Controlling.ThreadCount);
			MessageBase m = null;
			try
			{

				do
				{
					m = q.ReceiveMessage();
					// A null comes from a wake-up by ResetReaders with nothing queued, and is
					// skipped.
					if(m != null)
					{
						// Dispatch runs before the write because the Connect handler opens bWriter
						// and the Disconnect handler closes it and clears bSerialize, so a
						// Disconnect message is used up locally.
						MessageBase.DispatchMessage(m,this);
						if(bWriter != null)
							MessageBase.SerializeMessage(m, bWriter);
						StaticMsgQueue.ReleaseMsgSlot(m);
						m = null;
					}
				}
				while(connected && !IsAbortWriteThread);
			}
			catch
			{
				if(m != null)
					StaticMsgQueue.ReleaseMsgSlot(m);
			}	
			finally
			{
				Interlocked.Decrement(ref Controlling.ThreadCount);
				// If no abort flag was set, the loop ended through a failure or a lost connection,
				// so the connection is torn down and reported.
				if(!IsAbortWriteThread)
					Disconnect(null);
			}
		}

		private void MessageReadLoop()
		{
			Interlocked.Increment(ref Controlling.ThreadCount);
			try
			{

				while(connected && !IsAbortReadThread)
				{
					// Restarts the timer each pass, firing at once and then every 1000 ms while
					// the loop waits for data.
					timerWakeUp.Change(0, 1000);

					MessageBase m = MessageBase.ReadMessage(serverID, bReader);
					if(m == null)
					{
						break;
					}
					// After the hand-off the read loop drops its own use of the slot, the one that
					// Init set.
					control.SendMessage(m);
					StaticMsgQueue.ReleaseMsgSlot(m);
				}
			}
			catch
			{
				//exit read loop
			}
			finally
			{
				// pullthe wake up timer down
				timerWakeUp.Change(Timeout.Infinite, Timeout.Infinite);
				Interlocked.Decrement(ref Controlling.ThreadCount);
				// Still connected means the read failed rather than a local disconnect, so
				// Controlling is asked to disconnect this server.
				if(connected)
					control.Disconnect(serverID);
			}
		}

		#region handlers
		public void ProcessConnection(MessageBase m)
		{
			Connection msg = (Connection)m;
			switch(msg.Action)
			{
				case Connection.ConnectionAction.Connect :
						// On success the message is written here, before the read thread starts;
						// bSerialized makes the write loop's later attempt a no-op. On failure,
						// connected stays false, so the write loop ends and reports the
						// disconnect.
						if(Connect())
						{
							m.SerializeMessage(bWriter);
							readThread.Start();
						}
					break;
				case Connection.ConnectionAction.Disconnect :
					// Kept in the field only for the Disconnect call below, then cleared.
					if(msg.disconnectMessage != null)
						disconnectMessage = msg.disconnectMessage;
					Disconnect(msg);
					disconnectMessage = null;
					msg.bSerialize = false;
					// The write loop ends here; its own notice would report a failed connection.
					IsAbortWriteThread = true;
					break;
				default :
					break;
			}
		}

		public void ProcessApplicationMsg(MessageBase m)
		{
			ApplicationMsg msg = (ApplicationMsg)m;
			if(msg.Action == ApplicationMsg.ApplicationAction.AppClose)
			{
				// Both flags are set before Disconnect so that neither loop's finally reports the
				// connection again.
				IsAbortWriteThread = true;
				IsAbortReadThread = true;
				Disconnect(null);
			}
		}
		#endregion

		private System.Collections.Hashtable mEventTable;
		public System.Collections.Hashtable EventTable 
		{
			get { return mEventTable; }
		}
	}
}
