using System;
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

		internal static Client Start()
		{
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

		/// <summary>
		/// Starts the action on the window's thread without waiting, for one that opens a dialog;
		/// UI.EndInvoke waits for it.
		/// </summary>
		internal IAsyncResult Post(MethodInvoker action)
		{
			return UI.BeginInvoke(action);
		}

		internal bool Exit()
		{
			Do(delegate { Ui.Call(UI, "menuItemExit_Click", null, EventArgs.Empty); });
			return thread.Join(30000);
		}

		public void Dispose()
		{
			if (thread.IsAlive)
				Exit();
		}
	}
}
