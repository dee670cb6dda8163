/*
 * Runs the client's windows inside the test process against one or two server programs, each in
 * its own process. Every test starts from a fresh copy of the converted talk presentation.
 * Settings writes the client's settings, with one server entry per port, before Client.Start reads
 * them. Tests then press buttons and call key and mouse handlers on the window's thread through
 * Client.Do. The client side is checked on the presentation window's current context; the server's
 * show is checked through ServerProcess.ShowState, polled because the two processes run apart.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Sollevo.Tests
{
	/// <summary>Presentations run from the client, against the server program in its own process.</summary>
	public class PresentationTests
	{
		/// <summary>A presentations folder holding the downloaded "talk".</summary>
		static string LocalCopy()
		{
			// Each test gets its own folder, with talk copied from the test output's Data folder,
			// so deleting a slide in one test leaves the others untouched.
			string folder = Ui.NewFolder();
			ServerProcess.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "talk"), Path.Combine(folder, "talk"));
			return folder;
		}

		static OptionsData Settings(string folder, params int[] ports)
		{
			// Online is the count of server entries. Each row gives a name, the user User1, the
			// loopback address and the port as text. The saved file is what the next Client.Start
			// reads, and the data is returned so a test can set more options and save again.
			OptionsData data = new OptionsData();
			data.filepath = folder;
			data.Online = ports.Length;
			foreach (int port in ports)
				data.userTable.Rows.Add(new object[] { "Server " + port, "User1", "127.0.0.1", port.ToString() });
			Client.Save(data);
			return data;
		}

		static void WaitFor(ServerProcess server, bool started, int slide)
		{
			bool running = false;
			int shown = 0;
			// Polls the server every 100 ms for up to ten seconds until its running state matches
			// and, for a running show, its slide matches too. The slide is ignored when a stopped
			// show is expected, as in WaitFor(server, false, 0).
			for (int i = 0; i < 100 && (running != started || (started && shown != slide)); i++)
			{
				Thread.Sleep(100);
				shown = server.ShowState(out running);
			}
			Assert.Equal(started, running);
			if (started)
				Assert.Equal(slide, shown);
		}

		static void Connect(Client client, int tab)
		{
			// The tab counts as ready only once it is connected and its list has talk selected.
			client.Do(delegate { Ui.Call(client.UI.tabs[tab], "buttonConnect1_Click", null, EventArgs.Empty); });
			client.WaitFor(delegate { return client.UI.tabs[tab].connected && ((ITabPage)client.UI.tabs[tab]).SelectedPresentation == "talk"; });
		}

		/// <summary>Connects the first tab and starts its presentation; gives the presentation window.</summary>
		static formPresentation Start(Client client)
		{
			Connect(client, 0);
			client.Do(delegate { Ui.Call(client.UI.tabs[0], "buttonStartPresentation1_Click", null, EventArgs.Empty); });
			// The presentation window exists before the show starts, so the wait ends only when it
			// is visible and the first slide's bitmap is loaded.
			formPresentation show = client.UI.control.presentationForm;
			client.WaitFor(delegate { return show.Visible && show.currentContext.bitmapCurrentSlide != null; });
			return show;
		}

		static void Key(Client client, formPresentation show, Keys key)
		{
			// Key and mouse input is simulated by calling the window's handlers directly with
			// constructed event arguments.
			client.Do(delegate { Ui.Call(show, "formPresentation_KeyDown", null, new KeyEventArgs(key)); });
		}

		static void Mouse(Client client, formPresentation show, string handler, int x, int y)
		{
			client.Do(delegate { Ui.Call(show, handler, null, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); });
		}

		[Fact]
		public void StartShowsSlideOneAndTheServerStartsItsShow()
		{
			using (ServerProcess server = ServerProcess.Start())
			{
				Settings(LocalCopy(), server.Port);
				using (Client client = Client.Start())
				{
					formPresentation show = Start(client);
					Assert.Equal(1, show.currentContext.slideIndex);
					Assert.Equal(new Size(240, 320), show.currentContext.bitmapCurrentSlide.Size);
					WaitFor(server, true, 1);
				}
			}
		}

		[Fact]
		public void KeysStepThroughAnimationsAndSlidesLinksJumpAndTheServerFollowsAndLeads()
		{
			using (ServerProcess server = ServerProcess.Start())
			{
				Settings(LocalCopy(), server.Port);
				using (Client client = Client.Start())
				{
					formPresentation show = Start(client);
					Key(client, show, Keys.Right);  // Next: slide 1's click animation
					Assert.Equal(1, show.currentContext.slideIndex);
					Assert.Single(show.currentContext.arrAnim);
					Key(client, show, Keys.Right);  // Next: slide 2
					Assert.Equal(2, show.currentContext.slideIndex);
					WaitFor(server, true, 2);
					Key(client, show, Keys.Left);  // Prev
					// Returning to slide 1 leaves no animation shown: arrAnim is emptied, not kept
					// from the earlier visit.
					client.WaitFor(delegate { return show.currentContext.slideIndex == 1 && show.currentContext.arrAnim.Count == 0; });
					WaitFor(server, true, 1);

					// Clicking the centre of slide 1's first link rectangle jumps straight to its
					// target, slide 3, and the server follows.
					Rectangle link = ((Rect)show.currentContext.arrRect[0]).Rectangle;
					Mouse(client, show, "formPresentation_MouseDown", link.X + link.Width / 2, link.Y + link.Height / 2);
					Assert.Equal(3, show.currentContext.slideIndex);
					WaitFor(server, true, 3);

					BinaryReader reader;
					BinaryWriter writer;
					// A second, raw connection as User1 acts as another client: its Prev reaches
					// this client, which moves from slide 3 to slide 2.
					using (TcpClient other = Protocol.Connect(server.Port, "User1", out reader, out writer))
					{
						bool started;
						Protocol.Welcome(reader, out started);
						Protocol.Send(writer, 4, 2, 0);  // another client's Prev moves the show
						client.WaitFor(delegate { return show.currentContext.slideIndex == 2; });
					}
				}
			}
		}

		[Fact]
		public void DrawModeKeepsStrokesPerSlideWithThePickedPenAndDeletesThem()
		{
			using (ServerProcess server = ServerProcess.Start())
			{
				Settings(LocalCopy(), server.Port);
				using (Client client = Client.Start())
				{
					formPresentation show = Start(client);
					Context context = show.currentContext;
					// Picking the second colour in the pen dialog's list and confirming with OK
					// makes the pen blue.
					client.Do(delegate { Ui.Field<ListBox>(Ui.Field<DrawTypePicker>(show, "formTypePicker"), "listBoxColor").SelectedIndex = 1; });
					Ui.Reply picked = Ui.Answer(DialogResult.OK);
					client.Do(delegate { Ui.Call(show, "menuChangePen_Click", null, EventArgs.Empty); });
					Assert.Equal("Pen / Color", picked.Done());
					Assert.Equal(Color.Blue, context.countColor);

					Key(client, show, Keys.Enter);  // Draw mode
					Assert.True(context.isPainting);
					Mouse(client, show, "formPresentation_MouseDown", 20, 20);
					Mouse(client, show, "formPresentation_MouseMove", 40, 50);
					Mouse(client, show, "formPresentation_MouseUp", 40, 50);
					// The stroke leaves two rows, and column 7 of each row holds the blue
					// component, 255 for Color.Blue.
					Assert.Equal(2, context.dsDrawPoint.Tables[0].Rows.Count);
					Assert.Equal((int)Color.Blue.B, context.dsDrawPoint.Tables[0].Rows[0][7]);

					// menuDeleteDraw clears the current slide's strokes. After a new stroke,
					// menuDeleteDrawAll clears them as well.
					client.Do(delegate { Ui.Call(show, "menuDeleteDraw_Click", null, EventArgs.Empty); });
					Assert.Equal(0, context.dsDrawPoint.Tables[0].Rows.Count);
					Mouse(client, show, "formPresentation_MouseDown", 20, 20);
					Mouse(client, show, "formPresentation_MouseUp", 30, 30);
					client.Do(delegate { Ui.Call(show, "menuDeleteDrawAll_Click", null, EventArgs.Empty); });
					Assert.Equal(0, context.dsDrawPoint.Tables[0].Rows.Count);

					Key(client, show, Keys.Enter);  // leaves Draw mode
					Assert.False(context.isPainting);
				}
			}
		}

		[Fact]
		public void StopAsksThenClosesTheWindowAndTheServersShow()
		{
			using (ServerProcess server = ServerProcess.Start())
			{
				Settings(LocalCopy(), server.Port);
				using (Client client = Client.Start())
				{
					formPresentation show = Start(client);
					WaitFor(server, true, 1);
					// Stopping asks a Question first; OK closes the window, and the server's show
					// stops too.
					Ui.Reply asked = Ui.Answer(DialogResult.OK);
					client.Do(delegate { Ui.Call(show, "StopPresentationMenu_Click", null, EventArgs.Empty); });
					Assert.Equal("Question", asked.Done());
					client.WaitFor(delegate { return !show.Visible; });
					WaitFor(server, false, 0);
				}
			}
		}

		[Fact]
		public void SimultaneousStartRunsEveryConnectedServerAndViewerAndSwitchMovesBetweenThem()
		{
			using (ServerProcess first = ServerProcess.Start())
			using (ServerProcess second = ServerProcess.Start())
			{
				OptionsData data = Settings(LocalCopy(), first.Port, second.Port);
				// These flags are set after Settings has saved the file, so the file is saved
				// again with them.
				data.IsStartSimultaneously = true;
				data.IncludeViewers = true;
				Client.Save(data);
				using (Client client = Client.Start())
				{
					client.Do(delegate { ((tabPageLayout)client.UI.tabs[1]).comboBoxProfile.SelectedIndex = 1; });
					Connect(client, 1);
					// With simultaneous start on, starting from tab 0 runs the show on both
					// servers at slide 1, and contexts 1 and 2 become ready alongside the current
					// one.
					formPresentation show = Start(client);
					WaitFor(first, true, 1);
					WaitFor(second, true, 1);
					client.WaitFor(delegate { return show.contexts[1].PresentationReady && show.contexts[2].PresentationReady; });

					client.Do(delegate { show.ProcessFunctionality(OptionsData.Functions.SwitchPresentation, null); });
					client.WaitFor(delegate { return show.currentContext == show.contexts[1]; });
					Assert.Equal(3, Ui.Field<MenuItem>(show, "menuSwitchPresentations").MenuItems.Count);
				}
			}
		}

		[Fact]
		public void ConnectingWhileTheServerShowsContinuesAtItsSlide()
		{
			using (ServerProcess server = ServerProcess.Start())
			{
				Settings(LocalCopy(), server.Port);
				using (Client client = Client.Start())
				{
					formPresentation show = Start(client);
					Key(client, show, Keys.Right);
					Key(client, show, Keys.Right);
					WaitFor(server, true, 2);
					// Pressing Connect while a show runs shows a box, answered OK, and closes the
					// show window. Wait is used because the box opens after the call returns.
					Ui.Reply told = Ui.Answer(DialogResult.OK);
					client.Do(delegate { Ui.Call(client.UI.tabs[0], "buttonConnect1_Click", null, EventArgs.Empty); });
					told.Wait();
					client.WaitFor(delegate { return !show.Visible; });

					// Connecting again finds the server's show running and asks to join it. Yes
					// reopens the window at the server's slide 2, with a drawing table for each of
					// the three slides.
					Ui.Reply asked = Ui.Answer(DialogResult.Yes);
					client.Do(delegate { Ui.Call(client.UI.tabs[0], "buttonConnect1_Click", null, EventArgs.Empty); });
					Assert.Equal("Presentation Started", asked.Wait());
					client.WaitFor(delegate { return show.Visible && show.currentContext.slideIndex == 2; });
					Assert.Equal(3, show.currentContext.dsDrawPoint.Tables.Count);
				}
			}
		}

		[Fact]
		public void AViewerShowsALocalPresentationOfflineAndReportsAMissingSlide()
		{
			string folder = LocalCopy();
			OptionsData data = Settings(folder);
			// With no server entries and one offline presentation, the viewer tab shows talk
			// straight from the folder.
			data.Offline = 1;
			Client.Save(data);
			using (Client client = Client.Start())
			{
				tabPageLayoutViewer viewer = (tabPageLayoutViewer)client.UI.tabs[0];
				formPresentation show = client.UI.control.presentationForm;
				client.Do(delegate { Ui.Call(viewer, "buttonStartPresentation1_Click", null, EventArgs.Empty); });
				client.WaitFor(delegate { return show.Visible && show.currentContext.IsOffline; });
				// Two Rights reach slide 2, because the first one plays slide 1's animation.
				Key(client, show, Keys.Right);
				Key(client, show, Keys.Right);
				Assert.Equal(2, show.currentContext.slideIndex);
				Ui.Reply asked = Ui.Answer(DialogResult.OK);
				client.Do(delegate { Ui.Call(show, "StopPresentationMenu_Click", null, EventArgs.Empty); });
				asked.Done();
				client.WaitFor(delegate { return !show.Visible; });

				// With a slide image removed, the next start reports Missing files in a box.
				File.Delete(Path.Combine(folder, "talk", "3.JPG"));
				Ui.Reply told = Ui.Answer(DialogResult.OK);
				client.Do(delegate { Ui.Call(viewer, "buttonStartPresentation1_Click", null, EventArgs.Empty); });
				Assert.Equal("Missing files", told.Wait());
			}
		}
	}
}
