using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Sollevo.Tests
{
	/// <summary>
	/// What the tests of both programs do to their windows: reach a handler or a control, answer a
	/// message box or a dialog, wait for a window to open.
	/// </summary>
	static class Ui
	{
		internal static string NewFolder()
		{
			string path = Path.Combine(Path.GetTempPath(), "sollevo-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(path);
			return path;
		}

		internal static object Call(object target, string method, params object[] args)
		{
			return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
		}

		internal static T Field<T>(object target, string name)
		{
			return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
		}

		/// <summary>
		/// Closes the next modal windows to open (message boxes or dialogs), one for each result in
		/// turn, watching for up to a minute. Call this before the action that shows them.
		/// </summary>
		internal static Reply Answer(params DialogResult[] results)
		{
			return new Reply(results);
		}

		internal class Reply
		{
			private string captions;
			private bool done;
			private Thread thread;

			internal Reply(DialogResult[] results)
			{
				List<Form> seen = OpenForms();
				int answered = 0;
				thread = new Thread(delegate()
				{
					for (int i = 0; i < 1200 && !done && answered < results.Length; i++)
					{
						Thread.Sleep(50);
						foreach (Form form in OpenForms())
							if (!seen.Contains(form) && form.Modal && form.IsHandleCreated && form.Visible)
							{
								seen.Add(form);
								form.Invoke((MethodInvoker)delegate
								{
									captions = captions == null ? form.Text : captions + "|" + form.Text;
									form.DialogResult = results[answered++];
								});
								break;
							}
					}
				});
				thread.IsBackground = true;
				thread.Start();
			}

			/// <summary>After an action that shows its windows before it returns: their captions
			/// joined by '|', or null when none came.</summary>
			internal string Done()
			{
				done = true;
				thread.Join();
				return captions;
			}

			/// <summary>For windows that open later: waits until all are answered, or a minute.</summary>
			internal string Wait()
			{
				thread.Join();
				return captions;
			}
		}

		/// <summary>Waits up to ten seconds for a window of the type to be open.</summary>
		internal static T WaitForm<T>() where T : Form
		{
			for (int i = 0; i < 200; i++)
			{
				foreach (Form form in OpenForms())
					if (form is T && form.Visible)
						return (T)form;
				Thread.Sleep(50);
			}
			throw new TimeoutException(typeof(T).Name + " did not open");
		}

		/// <summary>Waits up to thirty seconds for the port to be listened on, or not.</summary>
		internal static bool Listening(int port, bool listening)
		{
			for (int i = 0; i < 300; i++)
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

		static List<Form> OpenForms()
		{
			List<Form> forms = new List<Form>();
			lock (Application.OpenForms)
				foreach (Form form in Application.OpenForms)
					forms.Add(form);
			return forms;
		}
	}
}
