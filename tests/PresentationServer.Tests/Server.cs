using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Sollevo.Tests;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PresentationServer.Tests
{
	/// <summary>
	/// Starts the server program on a presentations folder and a free port of the test's own;
	/// Sollevo.xml and the log go to a temporary application-data folder.
	/// </summary>
	static class Server
	{
		internal static readonly string Config = Ui.NewFolder();

		static Server()
		{
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Config);
		}

		internal static mainForm Start(string folder, out int port)
		{
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			File.WriteAllText(Path.Combine(Config, "Sollevo.xml"), "<NewDataSet><Table1><workingDir>" + folder +
				"</workingDir><UseSql>false</UseSql><ShowDrawing>true</ShowDrawing><Port>" + port +
				"</Port></Table1><Users><UserName>User1</UserName></Users></NewDataSet>");
			mainForm form = new mainForm();
			// The progress bar is updated through Invoke, which needs the window handle.
			Assert.NotEqual(IntPtr.Zero, form.Handle);
			return form;
		}

		/// <summary>A presentation file for the PowerPoint stand-in: 3 slides, one animation, one link.</summary>
		internal static string Presentation(string folder)
		{
			string file = Path.Combine(folder, "talk.ppt");
			File.WriteAllText(file, "Welcome|*Appears on click|Go to end>3\nSecond slide\nThe end\n");
			return file;
		}

		/// <summary>Writes the description a conversion leaves, dated with the .ppt's write time.</summary>
		internal static void Converted(string ppt)
		{
			string name = Path.GetFileNameWithoutExtension(ppt);
			string folder = Path.Combine(Path.GetDirectoryName(ppt), name);
			Directory.CreateDirectory(folder);
			DataSet ds = new DataSet();
			DataTable info = ds.Tables.Add("Presentation info");
			info.Columns.Add("DatePPTCreated", typeof(DateTime));
			info.Rows.Add(File.GetLastWriteTime(ppt));
			ds.WriteXml(Path.Combine(folder, name + ".xml"), XmlWriteMode.WriteSchema);
		}

		/// <summary>Connects as the user, as the client does; the server answers the handshake.</summary>
		internal static TcpClient Connect(int port, string user, out BinaryReader reader, out BinaryWriter writer)
		{
			TcpClient client = new TcpClient("127.0.0.1", port);
			client.ReceiveTimeout = 10000;
			reader = new BinaryReader(client.GetStream());
			writer = new BinaryWriter(client.GetStream());
			writer.Write("proba");
			Assert.Equal("proba", reader.ReadString());
			writer.Write((byte)3);  // Connection
			writer.Write((byte)1);  // Connect
			writer.Write(user);
			writer.Flush();
			return client;
		}
	}
}
