/*
 * Connection handshake message, written as an ID byte, an action byte and a payload that depends
 * on the action, and read back from the action byte on. Disconnect carries a reason text.
 * Connected carries presentation state: the started flag, the name and the slide. Every other
 * action carries the user name. Init clears the fields and the one-shot write guard so that a
 * pooled instance can be used again.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Windows.Forms;

namespace Sollevo
{
    internal class Connection: MessageBase
    {
        internal enum ConnectionAction : byte
        {
            Connect = 1,
            Connected = 2,
            Disconnect = 3,
            Disconnected = 4,
            CloseConnection = 5
        }

        internal ConnectionAction Action;
        internal string hostIP;
        internal string userName;
        internal string pathToStoreFile;
        internal string disconnectMessage;
        internal bool presentationStarted;
        internal string presentationName;
        internal int slide;
        internal int port;
        
        /// <summary>
        /// Set after the first write, so later calls to SerializeMessage emit nothing until Init
        /// clears it.
        /// </summary>
        private bool bSerialized = false;

        internal Connection()
        {
        }

        internal override void Init()
        {
            Action = ConnectionAction.Connect;
            hostIP = userName = pathToStoreFile = disconnectMessage = null;
            port = 0;

            bSerialized = false;

            presentationStarted = false;
            presentationName = string.Empty;
            // Starts at -1, so a Connected message sent without setting the slide carries -1.
            slide = -1;

            base.Init();
       }
        
        internal override void SerializeMessage(BinaryWriter output)
        {
            if (!bSerialized)
            {
                output.Write((byte)MessageIDs.Connection);
                output.Write((byte)Action);
                // BinaryWriter throws on a null string, so the field for the chosen action
                // (disconnectMessage, presentationName or userName) must be set first; Init leaves
                // the first and last of these null.
                switch (Action)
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


        internal override void ReadMessage(BinaryReader input)
        {
            // Reading begins at the action byte, so the leading message ID byte that
            // SerializeMessage writes must already have been consumed before this call.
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
}
