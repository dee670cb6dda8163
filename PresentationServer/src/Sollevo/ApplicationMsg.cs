/*
 * Application message whose only action, AppClose, is restored by Init each time a pooled instance
 * is reused; its SerializeMessage writes no bytes.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Sollevo
{
    internal class ApplicationMsg: MessageBase
    {
        internal enum ApplicationAction : byte
        {
            AppClose = 1
        }

        internal ApplicationAction Action;

        internal ApplicationMsg()
        {
        }

        internal override void Init()
        {
            Action = ApplicationAction.AppClose;
            base.Init();
        }

        internal override void SerializeMessage(BinaryWriter output)
        {
        }
    }
}
