/*
 * Navigation command with a fixed six-byte layout: an ID byte, an action byte and a 4-byte slide
 * number, which ReadMessage reads back after the ID byte. Init resets a pooled instance to Next
 * with slide 0.
 */
using System;
using System.IO;
using System.Windows.Forms;


namespace Sollevo
{
    internal class Navigation: MessageBase
    {
        internal enum NavigationAction : byte
        {
            Next = 1,
            Prev = 2,
            GotoSlide = 3,
            ServerPresentationStarted = 4,
            GoToSlideClient = 5
        }

        internal int Slide;

        internal NavigationAction Action;

        internal Navigation()
        {
        }

        internal override void Init()
        {
            Slide = 0;
            Action = NavigationAction.Next;

            base.Init();
      }


        internal override void SerializeMessage(BinaryWriter output)
        {
            output.Write((byte)MessageIDs.Navigation);
            output.Write((byte)Action);
            // Slide is written for every action, Next and Prev included, so the layout never
            // varies.
            output.Write(Slide);
            output.Flush();
        }


        internal override void ReadMessage(BinaryReader input)
        {
            Action = (NavigationAction)input.ReadByte();
            Slide = input.ReadInt32();
        }
    }
}
