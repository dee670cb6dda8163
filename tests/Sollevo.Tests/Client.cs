using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sollevo.Tests
{
	/// <summary>
	/// Runs the client's main window as Main does, on a thread of its own, with the settings in a
	/// temporary application-data folder. Dispose exits through the menu.
	/// </summary>
	class Client : IDisposable
	{
		internal static readonly string Config = Ui.NewFolder();
		internal mainUI UI;
		private Thread thread;

		static Client()
		{
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Config);
		}

		/// <summary>Writes the settings the next start reads, in the tests' own folder.</summary>
		internal static void Save(OptionsData data)
		{
			Assert.StartsWith(Config, OptionsData.SettingsFile);
			data.Save();
		}

		internal static Client Start()
		{
			// The message pools are static, one set per process: each start gets fresh ones, as the
			// program does, since slots still held by the queues of an exited client stay taken.
			typeof(StaticMsgQueue).TypeInitializer.Invoke(null, null);
			Client client = new Client();
			ManualResetEvent shown = new ManualResetEvent(false);
			client.thread = new Thread(delegate()
			{
				client.UI = new mainUI();
				client.UI.Shown += delegate { shown.Set(); };
				Application.Run(client.UI);
			});
			client.thread.SetApartmentState(ApartmentState.STA);
			client.thread.Start();
			Assert.True(shown.WaitOne(30000));
			return client;
		}

		internal void Do(MethodInvoker action)
		{
			UI.Invoke(action);
		}

		/// <summary>Waits up to thirty seconds for the condition, read on the window's thread.</summary>
		internal void WaitFor(Func<bool> condition)
		{
			bool met = false;
			for (int i = 0; i < 300 && !met; i++)
			{
				Do(delegate { met = condition(); });
				if (!met)
					Thread.Sleep(100);
			}
			Assert.True(met);
		}

		/// <summary>
		/// Starts the action on the window's thread without waiting, for one that opens a dialog;
		/// UI.EndInvoke waits for it.
		/// </summary>
		internal IAsyncResult Post(MethodInvoker action)
		{
			return UI.BeginInvoke(action);
		}

		/// <summary>
		/// Exits through the menu, after closing any dialog a failed test left open; gives up after
		/// thirty seconds rather than hang the run.
		/// </summary>
		internal bool Exit()
		{
			IAsyncResult exit = Post(delegate
			{
				foreach (Form form in new List<Form>(Application.OpenForms.Cast<Form>()))
					if (form.Modal)
						form.DialogResult = DialogResult.Cancel;
				Ui.Call(UI, "menuItemExit_Click", null, EventArgs.Empty);
			});
			return exit.AsyncWaitHandle.WaitOne(30000) && thread.Join(30000);
		}

		public void Dispose()
		{
			if (thread.IsAlive)
				Exit();
		}
	}
}
