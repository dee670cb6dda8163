using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Sollevo.Tests
{
	/// <summary>
	/// The server program in a process of its own (its Sollevo.* types are not the client's), with
	/// its own HOME and a free port, users User1, and the presentation "talk" in its folder as its
	/// Convert left it (Data/).
	/// </summary>
	class ServerProcess : IDisposable
	{
		internal int Port;
		internal string Folder;
		private Process process;

		internal static ServerProcess Start()
		{
			ServerProcess server = new ServerProcess();
			string home = Ui.NewFolder();
			string config = Path.Combine(home, ".config");
			server.Folder = Path.Combine(home, "pres");
			Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data"), server.Folder);
			// The conversion is current when its description carries the .ppt's write time (whole
			// seconds in Data/, which a file's time keeps exactly).
			DataSet description = new DataSet();
			description.ReadXml(Path.Combine(server.Folder, "talk", "talk.xml"));
			File.SetLastWriteTime(Path.Combine(server.Folder, "talk.ppt"), (DateTime)description.Tables["Presentation info"].Rows[0]["DatePPTCreated"]);

			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			server.Port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			Directory.CreateDirectory(config);
			File.WriteAllText(Path.Combine(config, "Sollevo.xml"), "<NewDataSet><Table1><workingDir>" + server.Folder +
				"</workingDir><UseSql>false</UseSql><ShowDrawing>true</ShowDrawing><Port>" + server.Port +
				"</Port></Table1><Users><UserName>User1</UserName></Users></NewDataSet>");

			string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory.Replace(Path.Combine("tests", "Sollevo.Tests"), "PresentationServer"), "PresentationServer.exe");
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\"");
			info.UseShellExecute = false;
			info.EnvironmentVariables["HOME"] = home;
			info.EnvironmentVariables["XDG_CONFIG_HOME"] = config;
			server.process = Process.Start(info);
			Assert.True(Ui.Listening(server.Port, true), "the server did not start");
			return server;
		}

		internal static void Copy(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (string file in Directory.GetFiles(from))
				File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
			foreach (string folder in Directory.GetDirectories(from))
				Copy(folder, Path.Combine(to, Path.GetFileName(folder)));
		}

		/// <summary>The show's slide as a user who connects now is told it, and whether a show runs.</summary>
		internal int ShowState(out bool started)
		{
			BinaryReader reader;
			BinaryWriter writer;
			using (TcpClient probe = Protocol.Connect(Port, "User1", out reader, out writer))
				return Protocol.Welcome(reader, out started);
		}

		public void Dispose()
		{
			if (!process.HasExited)
				process.Kill();
			process.WaitForExit();
		}
	}
}
