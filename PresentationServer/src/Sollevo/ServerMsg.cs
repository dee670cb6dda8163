/*
 * Server message whose one action, SwitchCurrentServer, is set in the constructor; it has no Init
 * override, and SerializeMessage writes no bytes.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Sollevo
{
    internal class ServerMsg: MessageBase
    {
        internal enum ServerMsgAction : byte
        {
            SwitchCurrentServer = 1
        }

        internal ServerMsgAction Action;

        internal ServerMsg()
        {
            Action = ServerMsgAction.SwitchCurrentServer;
        }

        internal override void SerializeMessage(BinaryWriter output)
        {
        }
    }
}
