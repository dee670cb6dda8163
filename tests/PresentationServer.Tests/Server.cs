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
			Assert.True(Ui.Listening(port, true));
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

		/// <summary>Waits up to ten seconds for the condition.</summary>
		internal static void WaitFor(Func<bool> condition)
		{
			for (int i = 0; i < 100 && !condition(); i++)
				Thread.Sleep(100);
			Assert.True(condition());
		}

		/// <summary>
		/// Starts the server on a folder holding talk.ppt, connects User1 and starts the show as a
		/// client asks for it.
		/// </summary>
		internal static TcpClient StartShow(out mainForm form, out BinaryReader reader, out BinaryWriter writer)
		{
			string folder = Ui.NewFolder();
			Presentation(folder);
			int port;
			mainForm server = Start(folder, out port);
			TcpClient client = Protocol.Connect(port, "User1", out reader, out writer);
			bool started;
			Protocol.Welcome(reader, out started);
			Protocol.Send(writer, 5, 2, "talk.ppt");  // PresentationMsg StartPresentation
			WaitFor(delegate { return server.ViewStarted && server.formDrawing != null && Ui.Field<System.Data.DataSet>(server.formDrawing, "ds") != null; });
			form = server;
			return client;
		}
	}
}
