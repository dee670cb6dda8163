/*
 * Moves files for one presentation folder. For NewFile it writes a count and then each file as
 * name, int length and raw bytes. A file that is missing or that resolves outside the folder is
 * written as its name and length 0. Every other action writes only the ID byte, the action byte
 * and the presentation name. IsWithin turns both paths into absolute form and then compares
 * prefixes, so a name containing ".." cannot reach files outside the base directory.
 */
using System;
using System.IO;
using System.Windows.Forms;


namespace Sollevo
{
    internal class DataManipulationMsg : MessageBase
    {
        internal enum DataManipulationAction : byte
        {
            NewFile = 1,
            GetPicture = 2,
            MissingFiles = 3
        }

        internal string[] fileNames;
        internal string message;
        internal string presentationName;
        
        internal DataManipulationAction Action;

        internal DataManipulationMsg()
        {
        }

        internal override void Init()
        {
            presentationName = message = null;
            fileNames = null;
            Action = DataManipulationAction.GetPicture;
            base.Init();
        }

        internal override void SerializeMessage(BinaryWriter output)
        {
            try
            {
                output.Write((byte)MessageIDs.DataManipulationMsg);
                output.Write((byte)Action);
                // Written for every action, and BinaryWriter throws on null, so presentationName
                // must be set before serializing.
                output.Write(presentationName);
                switch (Action)
                {
                    case DataManipulationAction.NewFile:
                        string baseDir = PresentationServer.mainForm.dir + "\\";
                        DirectoryInfo dInfo = new DirectoryInfo(baseDir + presentationName);
                        // Checks that presentationName itself does not climb out of the base
                        // directory; when it does, every file is sent with length 0.
                        bool dirInside = IsWithin(dInfo.FullName, baseDir);

                        output.Write(fileNames.Length);

                        for (int i = 0; i < fileNames.Length; i++ )
                        {
                            FileInfo fInfo = new FileInfo(dInfo.FullName + '\\' + fileNames[i]);
                            // The file must resolve inside the presentation folder and both must
                            // exist. For example, "..\..\x.png" resolves above the folder and is
                            // sent as its name followed by 0.
                            if (dirInside && IsWithin(fInfo.FullName, dInfo.FullName) && dInfo.Exists && fInfo.Exists)
                            {
                                byte[] bImage;
                                using (FileStream fs = fInfo.OpenRead())
                                {
                                    output.Write(fileNames[i]);
                                    // The int length prefix tells the reader how many raw bytes
                                    // follow the name.
                                    output.Write((int)fs.Length);

                                    bImage = new byte[fs.Length];
                                    fs.Read(bImage, 0, bImage.Length);
                                }

                                output.Write(bImage);
                            }
                            else
                            {
                                output.Write(fileNames[i]);
                                output.Write(0);
                            }
                        }

                        break;

                    case DataManipulationAction.GetPicture:
                        break;

                }
                output.Flush();
            }
            catch (Exception)
            {
                // The peer already has part of the message, so the connection cannot go on.
                throw;
            }
        }

        private static bool IsWithin(string path, string folder)
        {
            // Trailing separators are trimmed and exactly one is added. Folder "C:\d" and "C:\d\"
            // both give the root "C:\d\", so "C:\d2\f" does not match by prefix.
            string root = Path.GetFullPath(folder).TrimEnd('\\', Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        internal override void ReadMessage(BinaryReader input)
        {
            // Expects the action, the name and a count-prefixed list of names; the ID byte comes
            // before these and is consumed before this call.
            Action = (DataManipulationAction)input.ReadByte();
            presentationName = input.ReadString();
            
            int nMsg = input.ReadInt32();
            fileNames = new string[nMsg];
            for (int i = 0; i < nMsg; i++)
                fileNames[i] = input.ReadString();
        }
    }
}
