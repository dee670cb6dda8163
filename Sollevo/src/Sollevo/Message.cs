/*
 * Defines the binary wire format for every message type exchanged with a server, with one class
 * per message kind over BinaryWriter and BinaryReader. A message on the stream starts with a
 * one-byte MessageIDs code, then the subclass's action byte and fields. The static ReadMessage
 * reads that code, looks up the class in mapMsgID2MsgType, takes a pooled instance from
 * StaticMsgQueue and lets the subclass read the rest. Pooled instances are reused, so each
 * subclass's Init resets its fields before base.Init. DispatchMessage routes a message by its
 * runtime type to a handler in a MessageProcessor's EventTable.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Collections;
using System.Drawing;

namespace Sollevo
{
	public abstract class MessageBase
	{
		// Message type codes, one for each type of message 
		internal enum MessageIDs : byte
		{
			/// <summary>
			/// These codes are the first byte of a message on the wire; each must match its entry
			/// in mapMsgID2MsgType and the byte its class writes in SerializeMessage.
			/// </summary>
			Drawings = 1,
			SendDrawing = 2,
			Connection = 3,
			Navigation = 4,
			PresentationMsg = 5,
			ApplicationMsg = 6,
			DataManipulationMsg = 7,
			ServerMsg = 8,
		}
		/// <summary>
		/// Turns a received type code into the message class; the static constructor fills it, and
		/// ReadMessage reads it.
		/// </summary>
		internal static System.Collections.Hashtable mapMsgID2MsgType;

		/// <summary>
		/// Shared by every subclass, so each constructed instance takes the next number. Init never
		/// resets msgID, so a reused pool slot keeps the number it was built with.
		/// </summary>
		private static int InitialID = 1;
		public int msgID;
		// MessageBase members
		public int timeStamp;
		public int serverID;
		/// <summary>
		/// Reference count kept by StaticMsgQueue: Init sets 1 for the requester, each enqueue adds
		/// one, and each ReleaseMsgSlot takes one away; the slot can return to its pool only at 0.
		/// </summary>
		public int useCount;
		/// <summary>
		/// When false, the static SerializeMessage skips this message; the connection handler
		/// clears it for a Disconnect that is handled locally.
		/// </summary>
		public bool bSerialize;

		public MessageBase()
		{
			msgID = InitialID++;
		}
		
		/// <summary>
		/// Runs each time the pool hands out this instance, so fields left over from an earlier
		/// message are reset; overrides reset their own fields and then call this.
		/// </summary>
		public virtual void Init()
		{
			timeStamp = 0;
			serverID = 0;
			useCount = 1;
			bSerialize = true;
		}

		static MessageBase()
		{
			mapMsgID2MsgType = new System.Collections.Hashtable();
			mapMsgID2MsgType.Add(MessageIDs.SendDrawing,typeof(SendDrawing));
			mapMsgID2MsgType.Add(MessageIDs.Drawings,typeof(Drawings));
			mapMsgID2MsgType.Add(MessageIDs.Connection,typeof(Connection));
			mapMsgID2MsgType.Add(MessageIDs.Navigation,typeof(Navigation));
			mapMsgID2MsgType.Add(MessageIDs.PresentationMsg,typeof(PresentationMsg));
			mapMsgID2MsgType.Add(MessageIDs.ApplicationMsg,typeof(ApplicationMsg));
			mapMsgID2MsgType.Add(MessageIDs.DataManipulationMsg,typeof(DataManipulationMsg));
			mapMsgID2MsgType.Add(MessageIDs.ServerMsg,typeof(ServerMsg));
		}

		/// <summary>
		/// Looks up the exact runtime type, so a subclass needs its own entry; a type that is
		/// missing or mapped to null is skipped without a call.
		/// </summary>
		public static void DispatchMessage(MessageBase msg, MessageProcessor proc)
		{
			Type eType = msg.GetType();
			ProcessMessage pm = (ProcessMessage)proc.EventTable[eType];
			if(pm != null)
				pm(msg);
		}

		/// <summary>
		/// Tests the runtime type of the array, not of the slot. The pools are typed arrays such as
		/// Drawings[] passed as MessageBase[], so the array type picks the class to build. For any
		/// other array type the slot stays null.
		/// </summary>
		public static void InitializeMessageSlot(MessageBase[] msgSlot, int i)
		{
			Type msgType = msgSlot.GetType();
			if(msgType == typeof(Drawings[]))
			{
				msgSlot[i] = new Drawings();
				return;
			}
			if(msgType == typeof(SendDrawing[]))
			{
				msgSlot[i] = new SendDrawing();
				return;
			}
			if(msgType == typeof(Connection[]))
			{
				msgSlot[i] = new Connection();
				return;
			}
			if(msgType == typeof(Navigation[]))
			{
				msgSlot[i] = new Navigation();
				return;
			}
			if(msgType == typeof(PresentationMsg[]))
			{
				msgSlot[i] = new PresentationMsg();
				return;
			}
			if(msgType == typeof(ApplicationMsg[]))
			{
				msgSlot[i] = new ApplicationMsg();
				return;
			}
			if(msgType == typeof(DataManipulationMsg[]))
			{
				msgSlot[i] = new DataManipulationMsg();
				return;
			}
			if(msgType == typeof(ServerMsg[]))
			{
				msgSlot[i] = new ServerMsg();
				return;
			}
		}

		public static void SerializeMessage(MessageBase msg, BinaryWriter output)
		{
			if(msg.bSerialize)
				msg.SerializeMessage(output);
		}

		/// <summary>
		/// Writes nothing by default; ApplicationMsg and ServerMsg keep an empty body, so they
		/// never reach the stream.
		/// </summary>
		public virtual void SerializeMessage(BinaryWriter output)
		{
		}

		/// <summary>
		/// Returns null on any exception, such as end of stream or an unknown type code (a null
		/// Type fails in the pool lookup), and the read loop treats that null as the end of the
		/// connection.
		/// </summary>
		public static MessageBase ReadMessage(int serverID, BinaryReader input)
		{
			MessageBase msg = null;
			try
			{
				MessageIDs msgID = (MessageIDs)input.ReadByte();
				// Blocks until the pool for that type has a free slot.
				msg = StaticMsgQueue.RequestMsgSlot((Type)mapMsgID2MsgType[msgID]);
				// Set before the subclass reads, because DataManipulationMsg uses serverID to
				// choose the directory that received files go to.
				msg.serverID = serverID;
				msg.ReadMessage(input);
			}
			catch
			{
				// The half-read message is never handed on, so its slot goes back to the pool
				// here.
				if(msg != null)
					StaticMsgQueue.ReleaseMsgSlot(msg);
				msg = null;
			}
			return msg;
		}

		public virtual void ReadMessage(BinaryReader input)
		{
		}

	}

	// every public structure should be start with capitol letter
	public class Drawings : MessageBase
	{
		/// <summary>
		/// Delete is 1 and the later actions count on from it: DeleteAll 2, Hide 3, Show 4.
		/// </summary>
		public enum DrawingAction : byte
		{
			Delete = 1,
			DeleteAll,
			Hide,
			Show,
		}
		public DrawingAction Action;
		public int Slide;
		public Drawings()
		{
		}

		public override void Init()
		{
			Action = DrawingAction.Delete;
			Slide = 0;
			base.Init();
		}

		/// <summary>
		/// Six bytes in all: type byte, action byte and Slide as a four-byte Int32.
		/// </summary>
		public override void SerializeMessage(BinaryWriter output)
		{
			output.Write((byte)MessageIDs.Drawings);
			output.Write((byte)Action);
			output.Write(Slide);
			output.Flush();
		}

		/// <summary>
		/// The type byte has already been read by MessageBase.ReadMessage, so this starts at the
		/// action byte.
		/// </summary>
		public override void ReadMessage(BinaryReader input)
		{
			Action = (DrawingAction)(input.ReadByte());
			Slide = input.ReadInt32();
		}
	}

	public partial class SendDrawing : MessageBase
	{
		public partial struct DrawPoints
		{
			/// <summary>
			/// Each entry is one segment with endpoints r and l; on the wire l comes before r.
			/// </summary>
			public Point r; 
			public Point l; 

			public void Init()
			{
				r = l = Point.Empty;
			}
		}
		/// <summary>
		/// Capacity of pts. A received count above it makes ReadMessage throw
		/// IndexOutOfRangeException, which MessageBase.ReadMessage turns into a null result.
		/// </summary>
		public const int ptsCount = 10;
		public enum DrawingType : byte
		{
			Point = 1,
			Line = 2,
		}
		public int sizePen;
		/// <summary>
		/// Inside SendDrawing this nested struct hides System.Drawing.Color; it is three bytes on
		/// the wire.
		/// </summary>
		public struct Color
		{
			public byte R; 
			public byte G; 
			public byte B; 
		}
		public Color color;
		public DrawingType Action;
		/// <summary>
		/// Number of used entries in pts, which is also the index of the next free one.
		/// </summary>
		public int firstFreePt;
		public DrawPoints[] pts;
		public int slide;
		public SendDrawing()
		{
			pts = new DrawPoints[ptsCount];
		}

		/// <summary>
		/// Clears only the entries below firstFreePt, so the loop must run before firstFreePt is
		/// zeroed.
		/// </summary>
		public  override  void Init()
		{
			for(int iPt = 0; iPt < firstFreePt; iPt++)
			{
				pts[iPt].Init();
			}
			slide = firstFreePt = 0;
			Action = DrawingType.Point;
			base.Init();
		}

		//color, size brush
		public override void SerializeMessage(BinaryWriter output)
		{
			// Layout: type byte, action byte, Int32 count, then four Int32 per segment (l.X, l.Y,
			// r.X, r.Y), then R, G, B bytes, Int32 pen size and Int32 slide. With 2 segments that
			// is 1+1+4+32+3+4+4 = 49 bytes.
			output.Write((byte)MessageIDs.SendDrawing);
			output.Write((byte)Action);
			output.Write(firstFreePt);

			for(int i = 0; i < firstFreePt; i++)
			{
				output.Write(pts[i].l.X);
				output.Write(pts[i].l.Y);
				output.Write(pts[i].r.X);
				output.Write(pts[i].r.Y);
			}
			output.Write(color.R);
			output.Write(color.G);
			output.Write(color.B);
			output.Write(sizePen);
			output.Write(slide);
			output.Flush();
		}

		/// <summary>
		/// Must read the fields in exactly the order SerializeMessage writes them.
		/// </summary>
		public override void ReadMessage(BinaryReader input)
		{
			Action = (DrawingType)input.ReadByte();
			firstFreePt = input.ReadInt32();

			for(int i = 0; i < firstFreePt; i++)
			{
				pts[i].l.X = input.ReadInt32();
				pts[i].l.Y = input.ReadInt32();
				pts[i].r.X = input.ReadInt32();
				pts[i].r.Y = input.ReadInt32();
			}
			color.R = input.ReadByte();
			color.G = input.ReadByte();
			color.B = input.ReadByte();
			sizePen = input.ReadInt32();
			slide = input.ReadInt32();
		}
	}

	public class Connection : MessageBase
	{
		public enum ConnectionAction : byte
		{
			Connect = 1,
			Connected = 2,
			Disconnect = 3,
			Disconnected = 4,
			CloseConnection = 5,
		}
		public ConnectionAction Action;
		public string hostIP;
		public string userName;
		public int port;
		public string pathToStoreFile;
		public string disconnectMessage;
		public bool presentationStarted;
		public string presentationName;
		public int slide;
		/// <summary>
		/// Makes SerializeMessage write at most once per Init. The connect handler writes this
		/// message itself, and the later write from the write loop is skipped.
		/// </summary>
		private bool bSerialized = false;

		public Connection()
		{
		}

		public override void Init()
		{
			Action = ConnectionAction.Connect;
			hostIP = userName = disconnectMessage = pathToStoreFile = null;
			port = 0;
			bSerialized = false;
			presentationStarted = false;
			// Starts empty rather than null, because BinaryWriter.Write(string) throws on null and
			// the Connected branch writes this string.
			presentationName = string.Empty;
			slide = -1;
			base.Init();
		}

		public override void SerializeMessage(BinaryWriter output)
		{
			if(!bSerialized)
			{
				output.Write((byte)MessageIDs.Connection);
				output.Write((byte)Action);
				// Disconnect carries the text; Connected carries started flag, name and slide;
				// Connect, Disconnected and CloseConnection carry userName. BinaryWriter puts a
				// length prefix before each string.
				switch(Action)
				{
					case ConnectionAction.Disconnect:
						output.Write(disconnectMessage);
						break;
						
					case ConnectionAction.Connected:
						output.Write(presentationStarted);
						output.Write(presentationName);
						output.Write(slide);
						break;

					default:
						output.Write(userName);
						break;
				}
				output.Flush();
				bSerialized = true;
			}
		}

		public override void ReadMessage(BinaryReader input)
		{
			Action = (ConnectionAction)input.ReadByte();
			switch (Action)
			{
				case ConnectionAction.Disconnect:
					disconnectMessage = input.ReadString();
					break;
				case ConnectionAction.Connected:
					presentationStarted = input.ReadBoolean();
					presentationName = input.ReadString();
					slide = input.ReadInt32();
					break;
				default:
					userName = input.ReadString();
					break;
			}
		}
	}
	
	public class Navigation : MessageBase
	{
		/// <summary>
		/// Next is 1, then Prev 2, GotoSlide 3, ServerPresentationStarted 4 and GoToSlideClient 5.
		/// </summary>
		public enum NavigationAction : byte
		{
			Next = 1,
			Prev,
			GotoSlide,
			ServerPresentationStarted,
			GoToSlideClient,
		}
		public int Slide;
		public NavigationAction Action;

		public Navigation()
		{
		}
		
		public override void Init()
		{
			Slide = 0;
			Action = NavigationAction.Next;
			base.Init();
		}

		/// <summary>
		/// Same six-byte layout as Drawings: type byte, action byte, Int32 slide.
		/// </summary>
		public override void SerializeMessage(BinaryWriter output)
		{
			output.Write((byte)MessageIDs.Navigation);
			output.Write((byte)Action);
			output.Write(Slide);
			output.Flush();
		}

		public override void ReadMessage(BinaryReader input)
		{
			Action = (NavigationAction)input.ReadByte();
			Slide = input.ReadInt32();
		}
	}
	
	public class PresentationMsg : MessageBase
	{
		public enum PresentationAction : byte
		{
			PresentationList = 1,
			StartPresentation,
			ClosePresentation,
			LoadPresentation,
			PresentationReady,
		}
		public string presentation;
		public string[] presentationList;
		public string path;
		public string xml;
		public bool IsOffline;
		public bool continuePresentation;
		public bool startPresentation;
		public PresentationAction Action;

		public PresentationMsg()
		{
		}

		public override void Init()
		{
			Action = PresentationAction.ClosePresentation;
			presentation = path = xml = null;
			presentationList = null;
			IsOffline = startPresentation = continuePresentation = false;
			base.Init();
		}

		public override void SerializeMessage(BinaryWriter output)
		{
			// These two actions are never written, so they stay local to the process that made
			// them.
			if((Action == PresentationAction.PresentationReady) || (Action == PresentationAction.LoadPresentation))
				return;
			output.Write((byte)MessageIDs.PresentationMsg);
			output.Write((byte)Action);
			// A list goes out as an Int32 count followed by each name. Any other action sends one
			// string, empty when presentation is null, because Write(string) throws on null. path,
			// xml and the flags are never written.
			if(Action == PresentationAction.PresentationList)
			{
				output.Write(presentationList.Length);
				for(int i = 0; i < presentationList.Length; i++)
					output.Write(presentationList[i]);
			}
			else
				if(presentation != null)
					output.Write(presentation);
				else
					output.Write(string.Empty);
			output.Flush();
		}

		public override void ReadMessage(BinaryReader input)
		{
			Action = (PresentationAction)input.ReadByte();
			// Every action other than PresentationList is read back as one string, which matches
			// the writer.
			if(Action == PresentationAction.PresentationList)
			{
				int length = input.ReadInt32();
				presentationList = new string[length];
				for(int i = 0; i < length; ++i)
					presentationList[i] = input.ReadString();
			}
			else
				presentation = input.ReadString();
		}
	}
	
	public class ApplicationMsg : MessageBase
	{
		public enum ApplicationAction : byte
		{
			AppClose = 1,
		}
		public ApplicationAction Action;

		public ApplicationMsg()
		{
		}
		
		public override void Init()
		{
			Action = ApplicationAction.AppClose;
			base.Init();
		}
		/// <summary>
		/// Writes nothing, so AppClose is only acted on locally by the connection's handler.
		/// </summary>
		public override void SerializeMessage(BinaryWriter output)
		{
		}
	}
	
	public class DataManipulationMsg : MessageBase
	{
		public enum DataManipulationAction : byte
		{
			NewFile = 1,
			GetPicture,
			MissingFiles
		}
		public string [] fileNames;
		public string message;
		public string presentationName;
		public DataManipulationAction Action;

		public DataManipulationMsg()
		{
		}

		public override void Init()
		{
			presentationName = message = null;
			fileNames = null;
			Action = DataManipulationAction.GetPicture;
			base.Init();
		}
		
		public override void SerializeMessage(BinaryWriter output)
		{
			// Sends action, name, count and the file names, with no file contents after them.
			output.Write((byte)MessageIDs.DataManipulationMsg);
			output.Write((byte)Action);
			output.Write(presentationName);
			output.Write(fileNames.Length);
			for(int i = 0; i < fileNames.Length; i++)
				output.Write(fileNames[i]);

			output.Flush();
		}

		public override void ReadMessage(BinaryReader input)
		{
			Action = (DataManipulationAction)input.ReadByte();
			presentationName = input.ReadString();
			int length, count;
			// GetPicture carries names only. Other actions carry, for each file, a name, an Int32
			// length and then that many raw bytes.
			if(Action == DataManipulationAction.GetPicture)
			{
				count = input.ReadInt32();
				fileNames = new string[count];
				for(int i = 0; i < count; i++)
					fileNames[i] = input.ReadString();
			}
			else
			{
				int cnt = input.ReadInt32();
				byte[] buf = new byte[1480];
				fileNames = new string[cnt];
				for(int i = 0; i < cnt; i++)
				{
					fileNames[i] = input.ReadString();
					Stream outputFile;
					// A length of 0 creates no file and reads nothing more for that entry.
					if((length = input.ReadInt32()) > 0)
					{
						// A name that fails the check is still read in full into Stream.Null, so
						// the stream stays lined up for the next file.
						if(IsRelativeFileName(fileNames[i]))
							outputFile = File.Create(DataManipulation.dir[this.serverID] + fileNames[i]);
						else
							outputFile = Stream.Null;
						// Reads in pieces of at most buf.Length bytes. A 3000-byte file is read as
						// 1480, 1480 and 40, though Read may return fewer than asked, which is why
						// num is subtracted.
						int chunk = buf.Length < length ? buf.Length : length;
						int num;
						while((num = input.Read(buf, 0, chunk)) > 0)
						{
							outputFile.Write(buf, 0, num);
							length -= num;
							if(length == 0)
							{
								outputFile.Close();
								outputFile = null;
								break;
							}
							chunk = buf.Length < length ? buf.Length : length;
						}
						// The connection ended before the whole file came.
						if(outputFile != null)
							outputFile.Close();
					}
				}
			}
		}

		/// <summary>
		/// Rejects null, empty and rooted names, and any path part made only of two or more dots
		/// after trailing spaces are trimmed, such as "..". A single "." and a name like "a..b"
		/// pass, so "pics/a.jpg" is true and "../x" is false.
		/// </summary>
		private static bool IsRelativeFileName(string name)
		{
			if(name == null || name.Length == 0 || Path.IsPathRooted(name))
				return false;
			// Splits on both separators, so backslash and slash paths are checked alike.
			string[] parts = name.Split('\\', '/');
			for(int i = 0; i < parts.Length; i++)
			{
				string part = parts[i].TrimEnd(' ');
				if(part.Length > 1 && part.TrimEnd('.').Length == 0)
					return false;
			}
			return true;
		}
	}
	
	public class ServerMsg : MessageBase
	{
		public enum ServerMsgAction : byte
		{
			SwitchCurrentServer = 1,
		}
		public ServerMsgAction Action;

		public ServerMsg()
		{
			// Set in the constructor, since ServerMsg does not override Init; the enum has only
			// this one value.
			Action = ServerMsgAction.SwitchCurrentServer;
		}
		
		public override void SerializeMessage(BinaryWriter output)
		{
		}
	}
}
