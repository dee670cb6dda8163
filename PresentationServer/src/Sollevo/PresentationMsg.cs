/*
 * Presentation control message. LoadPresentation, PresentationReady and PresentationOfflineView
 * are never written to the stream. Every other action writes an ID byte and an action byte,
 * followed by either a count-prefixed list of names or a single presentation name. path, xml,
 * IsOffline and continuePresentation are not serialized by this class.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Sollevo
{
    internal class PresentationMsg: MessageBase
    {
        internal enum PresentationAction : byte
        {
            PresentationList = 1,
            StartPresentation = 2,
            ClosePresentation = 3,
            LoadPresentation = 4,

            PresentationReady = 5,
            PresentationOfflineView = 6,
        }

        internal string presentation;
        internal string[] presentationList;
        internal string path;
        internal string xml;
        internal bool IsOffline;
        internal bool continuePresentation;

        internal PresentationAction Action;

        internal PresentationMsg()
        {
        }

        internal override void Init()
        {
            Action = PresentationMsg.PresentationAction.ClosePresentation;
            presentation = path = xml = null;
            presentationList = null;
            continuePresentation = IsOffline = false;

            base.Init();
       }

        internal override void SerializeMessage(BinaryWriter output)
        {
            // Returns before writing anything, so these three actions produce no bytes and no
            // Flush.
            if (Action == PresentationAction.PresentationOfflineView ||
                Action == PresentationAction.PresentationReady ||
                Action == PresentationAction.LoadPresentation)
                return;

            output.Write((byte)MessageIDs.PresentationMsg);
            output.Write((byte)Action);

            if (Action == PresentationAction.PresentationList)
            {
                // presentationList must be non-null for PresentationList; an empty array writes
                // only the count 0.
                output.Write(presentationList.Length);
                for (int i = 0; i < presentationList.Length; i++)
                    output.Write(presentationList[i]);
            }
            else
            {
                // A null name is sent as an empty string, so the reader's ReadString always finds
                // a value.
                if (presentation != null)
                    output.Write(presentation);
                else
                    output.Write(string.Empty);
            }
            output.Flush();
        }


        internal override void ReadMessage(BinaryReader input)
        {
            // Mirrors the writer after the ID byte: a count and names for PresentationList,
            // otherwise a single name.
            Action = (PresentationAction)input.ReadByte();

            if (Action == PresentationAction.PresentationList)
            {
                int n = input.ReadInt32();
                presentationList = new string[n];
                for (int i = 0; i < n; i++)
                    presentationList[i] = input.ReadString();
            }
            else
                presentation = input.ReadString();
        }           
    }
}
