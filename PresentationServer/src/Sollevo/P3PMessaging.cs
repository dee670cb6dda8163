using System;
using System.Collections;
using System.Drawing;
using System.IO;

namespace Sollevo
{
    // ***** Base class for all messages
    abstract class MessageBase
    {
        /// <summary>
        /// Each value is the first byte of a serialized message; values run from 1 to 8, following
        /// Drawings = 1.
        /// </summary>
        internal enum MessageIDs : byte
        {
            Drawings = 0x01,
            SendDrawing,
            Connection,
            Navigation,
            PresentationMsg,
            ApplicationMsg,
            DataManipulationMsg,
            ServerMsg
        };

	    // init self to static mapping between messageIDs and message types
	    static MessageBase()
	    {
            // fill hash
            //      mapMsgID2MsgType keys are message ID (byte)
            //      mapMsgID2MsgType values are Message Classes (headers are constant)
            mapMsgID2MsgType.Add(MessageIDs.SendDrawing, typeof(SendDrawing));
            // Every ID that ReadMessage may receive needs an entry here, or the lookup returns
            // null and the read fails.
            mapMsgID2MsgType.Add(MessageIDs.Drawings, typeof(Drawings));
            mapMsgID2MsgType.Add(MessageIDs.Connection, typeof(Connection));
            mapMsgID2MsgType.Add(MessageIDs.Navigation, typeof(Navigation));
            mapMsgID2MsgType.Add(MessageIDs.PresentationMsg, typeof(PresentationMsg));
            mapMsgID2MsgType.Add(MessageIDs.ApplicationMsg, typeof(ApplicationMsg));
            mapMsgID2MsgType.Add(MessageIDs.DataManipulationMsg, typeof(DataManipulationMsg));
            mapMsgID2MsgType.Add(MessageIDs.ServerMsg, typeof(ServerMsg));

	    }
	
	    // assign self safety integral ID. 
        internal MessageBase()
            {  msgID = InitialID++; }
	    
	    internal virtual void Init() {
		    // initialize member variables
		    timeStamp = 0;
		    serverID = 0;
		    useCount = 1;
		    bSerialize = true;
	    }

	    /// <summary>
	    /// Messages whose type has no handler in EventTable are dropped silently.
	    /// </summary>
	    static internal void DispatchMessage(MessageBase msg, MessageProcessor proc)
	    {
		    // find the handler registered for this message type
            // try to cast to a delegate
            ProcessMessage delegt =
                (ProcessMessage)proc.EventTable[msg.GetType()];

            // if a delegate found - invoke it 
            if (null != delegt)
                delegt(msg);
		    
	    }

        // Initialize a slot in the MsgQueue hash
        // used to fill slots.
        static internal void InitializeMessageSlot(MessageBase[] msgSlot, int i)
        {
            // The slot array's element type decides which message to create; an unknown array type
            // leaves the slot unset.
            Type t = msgSlot.GetType();
            if (t == typeof(Sollevo.Drawings[]))
                msgSlot[i] = new Drawings() ;

            else if(t == typeof(Sollevo.SendDrawing[]))
                msgSlot[i] = new SendDrawing();
            
            else if(t == typeof(Sollevo.Connection[]))
                msgSlot[i] = new Connection() ;

            else if(t == typeof(Sollevo.Navigation[]))
                msgSlot[i] = new Navigation() ;

            else if(t == typeof(Sollevo.PresentationMsg[]))
                msgSlot[i] = new PresentationMsg() ;

            else if(t == typeof(Sollevo.ApplicationMsg[]))
                msgSlot[i] = new ApplicationMsg() ;

            else if(t == typeof(Sollevo.DataManipulationMsg[]))
                msgSlot[i] = new DataManipulationMsg() ;

            else if(t == typeof(Sollevo.ServerMsg[]))
                msgSlot[i] = new ServerMsg() ;
        }

        // simple wrapper for specific Message type serializer
        static internal void SerializeMessage(MessageBase msg, BinaryWriter output)
        {
            //Don not invoke serializer for simulated events
            if (msg.bSerialize)
                msg.SerializeMessage(output);
        }

        // actuall message serializer
        internal virtual void SerializeMessage(BinaryWriter output)
        {
        }

        // read stream to create message that was saved there
        // caller must dispatch message and relaease it.
        static internal MessageBase ReadMessage(int serverID, BinaryReader input)
        {
            MessageBase msg = null;
            try
            {
                MessageIDs MsgType = (MessageIDs)input.ReadByte();
                // An unmapped byte gives a null Type here, and the catch handles the resulting
                // failure.
                msg = StaticMsgQueue.RequestMsgSlot((Type)mapMsgID2MsgType[MsgType]);
                msg.serverID = serverID;
                msg.ReadMessage(input);
            }
            catch
            {
                if (msg != null)
                    StaticMsgQueue.ReleaseMsgSlot(msg);
                msg = null;
            }
            return msg;
        }
        internal virtual void ReadMessage(BinaryReader input)
        {
        }

        static internal Hashtable mapMsgID2MsgType = new Hashtable();
        internal int msgID;
        internal int timeStamp;
        internal int serverID;
	    static int InitialID = 1;
        internal int useCount;
        internal bool bSerialize;
    }


    class Drawings : MessageBase
    {
        internal enum DrawingAction : byte
        {
            Delete = 1 ,
            DeleteAll ,
            Hide ,
            Show ,// вернее восстановить видимость удаленного массива
        }
        internal DrawingAction Action;

        internal int Slide;
	
        internal Drawings()
	        : base() 
        {}

        internal override void Init() 
        {
		    // загнать параметры массива в состояние по умолчанию
		    Action = DrawingAction.Delete;
		    Slide = 0;
		    base.Init();
        }	
	    
        internal override void SerializeMessage(BinaryWriter output)
        {
            // The layout is ID byte, action byte, then the Int32 slide; ReadMessage reads it in
            // the same order without the ID.
            output.Write((byte)MessageIDs.Drawings);
        	
            output.Write((byte)Action);
            output.Write( Slide);
            output.Flush();
        }
        
        internal override void ReadMessage(BinaryReader input)
        {
            // read rest of the powerpointJuggler message
            Action = (DrawingAction)input.ReadByte();
            Slide = input.ReadInt32();
        }

    };

    class SendDrawing : MessageBase
    {
        // лимит на число координат в 1 пакете; если нужно больше, придется слать еще пакеты
        internal const int ptsCount = 10;

        // тип рисунка - точки или линии tools: pen, highlight,

        internal struct Color {
            internal byte R ;
            internal byte G ;
            internal byte B ;
        }
        internal int sizePen;
        internal Color color;


        internal enum DrawingType : byte {
            Point = 1, Line
        };

        // --- drawing action data
        internal DrawingType Action;
        internal int firstFreePt;
        internal struct DrawPoints {
            internal Point r;
            internal Point l;
        }
        internal DrawPoints[] pts;

        internal int slide ;

        //ограничение на количество координат в одном пакете
        internal SendDrawing() : base()
        {
            pts = new DrawPoints[ptsCount];
        }
        internal override void Init() 
        {
            // загнать параметры массива в состояние по умолчанию
            // may want to disable this if Server is generating many messages to set DrawPoints - need to run fast
            for (int i = 0; i < firstFreePt; i++)
                pts[i] = new DrawPoints();

            slide = firstFreePt = 0;
            Action = DrawingType.Point;
            base.Init();
        }	
	    
	    
        internal override void SerializeMessage(BinaryWriter output)
        {
            // The layout is ID, action, count, count times four Int32 values (l then r), RGB
            // bytes, pen size and slide. ReadMessage must follow the same order.
            output.Write((byte)MessageIDs.SendDrawing);
        	
            output.Write((byte) Action);
            output.Write(firstFreePt);
            for (int i = 0; i < firstFreePt; ++i) {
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

        
        internal override void ReadMessage(BinaryReader input)
        {
            // read rest of the powerpointJuggler message

            Action = (DrawingType)input.ReadByte();
            int ptCount = input.ReadInt32();
            // The count is checked before the loop so a bad value cannot index past the fixed
            // 10-point array.
            if (ptCount < 0 || ptCount > pts.Length)
                throw new InvalidDataException("Point count out of range.");
            firstFreePt = ptCount;
            for (int i = 0; i < firstFreePt; ++i) {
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
    }; 

};
