using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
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
		internal static readonly string Config = NewFolder();

		static Server()
		{
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Config);
		}

		internal static string NewFolder()
		{
			string path = Path.Combine(Path.GetTempPath(), "sollevo-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(path);
			return path;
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

		internal static object Call(object target, string method, params object[] args)
		{
			return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
		}

		internal static T Field<T>(object target, string name)
		{
			return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		/// <summary>
		/// Closes the next modal window (a message box or a dialog) with the result. Call this before
		/// the action that shows it; the function returned, called after the action, gives the
		/// window's caption, or null when none came.
		/// </summary>
		internal static Func<string> Answer(DialogResult result)
		{
			string caption = null;
			bool done = false;
			Thread thread = new Thread(delegate()
			{
				for (int i = 0; i < 1200 && !done && caption == null; i++)
				{
					Thread.Sleep(50);
					foreach (Form form in new FormCollectionCopy())
						if (form.Modal && form.IsHandleCreated && form.Visible)
						{
							form.Invoke((MethodInvoker)delegate { caption = form.Text; form.DialogResult = result; });
							break;
						}
				}
			});
			thread.IsBackground = true;
			thread.Start();
			return delegate { done = true; thread.Join(); return caption; };
		}

		class FormCollectionCopy : System.Collections.Generic.List<Form>
		{
			internal FormCollectionCopy()
			{
				lock (Application.OpenForms)
					foreach (Form form in Application.OpenForms)
						Add(form);
			}
		}

		/// <summary>Waits up to five seconds for the port to be listened on, or not.</summary>
		internal static bool Listening(int port, bool listening)
		{
			for (int i = 0; i < 50; i++)
			{
				bool found = false;
				foreach (IPEndPoint point in IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners())
					found |= point.Port == port;
				if (found == listening)
					return true;
				Thread.Sleep(100);
			}
			return false;
		}
	}
}
