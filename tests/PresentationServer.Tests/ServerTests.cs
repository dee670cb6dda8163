/*
 * Drives the server's main window inside the test process. Server.Start writes Sollevo.xml with a
 * fresh folder and a free port, then waits for the listener. Each test reaches private handlers
 * and fields by reflection through Ui, plays a client over TCP with Protocol, and checks the form,
 * the folder or the saved settings. Any message box an action shows must be registered with
 * Ui.Answer before the action, because an unanswered modal box blocks the calling thread. Every
 * test writes the same Sollevo.xml under Server.Config, and the assembly runs them one at a time.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Sollevo.Tests;
using Xunit;

namespace PresentationServer.Tests
{
	public class ServerTests
	{
		[Fact]
		public void StartReadsSettingsScansFolderAndListens()
		{
			string folder = Ui.NewFolder();
			Server.Presentation(folder);
			int port;
			mainForm form = Server.Start(folder, out port);

			// The port comes from the Sollevo.xml that Start wrote. The folder scan finds only the
			// one presentation file.
			Assert.Equal(port, form.formOptions.options.port);
			Assert.Equal("talk.ppt", Assert.Single(form.files).Name);
			Assert.True(Ui.Listening(port, true));
		}

		[Fact]
		public void MissingSettingsAreWrittenWithDefaults()
		{
			int port;
			mainForm form = Server.Start(Ui.NewFolder(), out port);
			string empty = Ui.NewFolder();
			// Points the private settings path at an empty folder, so CheckConfigFile finds no
			// Sollevo.xml and has to write one.
			typeof(mainForm).GetField("ConfigFilePath", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, empty);
			// Start already loaded User1 and a port from its settings. Clearing both collections
			// means the single User1 and port 9999 asserted below can only come from the defaults
			// just written.
			form.dsConfig.Clear();
			form.arrUsers.Clear();

			form.CheckConfigFile();

			Assert.True(File.Exists(Path.Combine(empty, "Sollevo.xml")));
			Assert.Equal(9999, form.formOptions.options.port);
			Assert.Equal("User1", ((User)Assert.Single(form.arrUsers)).userName);
		}

		[Fact]
		public void RescanChecksCurrentConversionsAndClearListEmptiesThem()
		{
			string folder = Ui.NewFolder();
			string ppt = Server.Presentation(folder);
			// Converted records each .ppt's current write time, so both conversions start out
			// current and are listed checked.
			Server.Converted(ppt);
			string chart = Path.Combine(folder, "chart.ppt");  // a name that ends in a letter of ".ppt"
			File.Copy(ppt, chart);
			Server.Converted(chart);
			int port;
			mainForm form = Server.Start(folder, out port);
			CheckedListBox converted = form.checkedListBoxGenerated;
			Assert.Equal(2, converted.Items.Count);
			Assert.Equal(CheckState.Checked, converted.GetItemCheckState(0));
			Assert.Equal(CheckState.Checked, converted.GetItemCheckState(1));

			// Deleting chart.ppt leaves its converted folder behind. Moving talk.ppt's write time
			// a minute ahead makes it newer than the date its description holds.
			File.Delete(chart);
			File.SetLastWriteTime(ppt, DateTime.Now.AddMinutes(1));
			Ui.Call(form, "buttonRescanDirectory1_Click", null, EventArgs.Empty);
			// After the rescan, only the conversion whose .ppt still exists is listed, and it is
			// unchecked because its description is older than the file.
			Assert.Equal("talk.ppt", Assert.Single(converted.Items));
			Assert.Equal(CheckState.Unchecked, converted.GetItemCheckState(0));

			Ui.Call(form, "buttonClearList1_Click", null, EventArgs.Empty);
			Assert.Empty(converted.Items);
		}

		[Fact]
		public void ConvertWritesTurnedSlidesAnimationsAndDescriptionAndConvertsAgainAlike()
		{
			string folder = Ui.NewFolder();
			string ppt = Server.Presentation(folder);
			int port;
			mainForm form = Server.Start(folder, out port);
			// StartAnalysisForm converts whatever the private fileName names, so the test sets
			// that field instead of selecting in the list.
			typeof(mainForm).GetField("fileName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, "talk.ppt");
			// The progress bar is updated through Invoke, which needs the window handle.
			Assert.NotEqual(IntPtr.Zero, form.Handle);

			// This is registered before the conversion so that an error box would be closed
			// instead of blocking the call; Done returning null shows that no box appeared.
			Ui.Reply error = Ui.Answer(DialogResult.OK);
			Ui.Call(form, "StartAnalysisForm");
			Assert.Null(error.Done());

			string converted = Path.Combine(folder, "talk");
			// Each of the three slides becomes a numbered .JPG at 240 by 320, and the one click
			// animation becomes Anim1.jpg.
			for (int i = 1; i <= 3; i++)
				using (Image slide = Image.FromFile(Path.Combine(converted, i + ".JPG")))
					Assert.Equal(new Size(240, 320), slide.Size);
			Assert.True(File.Exists(Path.Combine(converted, "Anim1.jpg")));
			DataSet description = new DataSet();
			description.ReadXml(Path.Combine(converted, "talk.xml"));
			DataRow info = description.Tables["Presentation info"].Rows[0];
			// The description counts 3 slides and 1 animation. The link on slide 1 is stored in
			// the TextBox table with its target, slide 3.
			Assert.Equal(3, info["CountSlides"]);
			Assert.Equal(1, info["CountAnims"]);
			Assert.Equal(3, description.Tables["TextBox"].Rows[0]["GoToSlide"]);
			Assert.Equal(CheckState.Checked, form.checkedListBoxGenerated.GetItemCheckState(form.checkedListBoxGenerated.Items.IndexOf("talk.ppt")));

			// The .ppt changed: converted again over the old images, the slides come out as before.
			byte[] first = File.ReadAllBytes(Path.Combine(converted, "1.JPG"));
			// Making talk.ppt newer and rescanning marks the conversion out of date, so converting
			// it again first asks a Question, answered Yes here.
			File.SetLastWriteTime(ppt, DateTime.Now.AddMinutes(1));
			Ui.Call(form, "buttonRescanDirectory1_Click", null, EventArgs.Empty);
			Ui.Field<ListBox>(form, "listBoxPresentation").SelectedItem = "talk.ppt";
			Ui.Reply asked = Ui.Answer(DialogResult.Yes);
			Ui.Call(form, "buttonAnalysis_Click", null, EventArgs.Empty);
			Assert.Equal("Question", asked.Done());
			// The second conversion runs on analysisThread. This thread keeps pumping messages
			// while it joins, because the progress updates go through Invoke and would wait
			// forever on a form thread blocked in Join.
			Thread analysis = Ui.Field<Thread>(form, "analysisThread");
			while (!analysis.Join(50))
				Application.DoEvents();
			// Converting over the old images gives a first slide that matches byte for byte.
			Assert.Equal(first, File.ReadAllBytes(Path.Combine(converted, "1.JPG")));
		}

		[Fact]
		public void DeleteRemovesTheConvertedFolderOnlyWhenConfirmed()
		{
			string folder = Ui.NewFolder();
			Server.Converted(Server.Presentation(folder));
			int port;
			mainForm form = Server.Start(folder, out port);
			form.checkedListBoxGenerated.SelectedIndex = 0;

			// Answering No leaves the converted folder in place.
			Ui.Reply asked = Ui.Answer(DialogResult.No);
			Ui.Call(form, "buttonDeletePresentation_Click", null, EventArgs.Empty);
			Assert.Equal("Question", asked.Done());
			Assert.True(Directory.Exists(Path.Combine(folder, "talk")));

			// Yes deletes only the converted talk folder: the .ppt stays, and the list of
			// conversions is emptied.
			asked = Ui.Answer(DialogResult.Yes);
			Ui.Call(form, "buttonDeletePresentation_Click", null, EventArgs.Empty);
			Assert.Equal("Question", asked.Done());
			Assert.False(Directory.Exists(Path.Combine(folder, "talk")));
			Assert.True(File.Exists(Path.Combine(folder, "talk.ppt")));
			Assert.Empty(form.checkedListBoxGenerated.Items);
		}

		[Fact]
		public void UsersAndOptionsRefuseBadInputAndAreSaved()
		{
			int port;
			mainForm form = Server.Start(Ui.NewFolder(), out port);
			formOptions options = form.formOptions;
			TextBox name = Ui.Field<TextBox>(options, "textBoxUsers");
			TextBox portBox = Ui.Field<TextBox>(options, "textBoxPort");

			// An empty name is refused without a message box; none is registered here, and one
			// would block the call.
			name.Text = "";
			Ui.Call(options, "buttonAddUser_Click_1", null, EventArgs.Empty);
			// User1 already exists, so a box is shown and the count stays at one. A new name,
			// Alice, is added after a box.
			name.Text = "User1";
			Ui.Reply told = Ui.Answer(DialogResult.OK);
			Ui.Call(options, "buttonAddUser_Click_1", null, EventArgs.Empty);
			Assert.NotNull(told.Done());
			Assert.Single(form.arrUsers);

			name.Text = "Alice";
			told = Ui.Answer(DialogResult.OK);
			Ui.Call(options, "buttonAddUser_Click_1", null, EventArgs.Empty);
			Assert.NotNull(told.Done());
			Assert.Equal(2, form.arrUsers.Count);

			// Closing the options with a port that is not a number shows a box and sets Cancel,
			// which keeps the window open.
			portBox.Text = "abc";
			CancelEventArgs closing = new CancelEventArgs();
			told = Ui.Answer(DialogResult.OK);
			Ui.Call(options, "Options_Closing", null, closing);
			Assert.NotNull(told.Done());
			Assert.True(closing.Cancel);

			// With a valid port the window may close, and the port, the added user and the
			// disabled drawings are all written to the shared Sollevo.xml.
			portBox.Text = "9998";
			Ui.Field<CheckBox>(options, "checkBoxDisableDrawings").Checked = true;
			closing = new CancelEventArgs();
			Ui.Call(options, "Options_Closing", null, closing);
			Assert.False(closing.Cancel);
			Assert.False(options.options.ShowDrawings);
			string saved = File.ReadAllText(Path.Combine(Server.Config, "Sollevo.xml"));
			Assert.Contains("<Port>9998</Port>", saved);
			Assert.Contains("<UserName>Alice</UserName>", saved);
			Assert.Contains("<ShowDrawing>false</ShowDrawing>", saved);

			// Removing Alice, after a box, leaves User1 as the only user.
			Ui.Field<ComboBox>(options, "comboBoxUsers").SelectedItem = "Alice";
			told = Ui.Answer(DialogResult.OK);
			Ui.Call(options, "buttonRemoveUser_Click_1", null, EventArgs.Empty);
			Assert.NotNull(told.Done());
			Assert.Equal("User1", ((User)Assert.Single(form.arrUsers)).userName);
		}

		[Fact]
		public void StopStartAndDisconnectUser()
		{
			int port;
			mainForm form = Server.Start(Ui.NewFolder(), out port);
			Assert.True(Ui.Listening(port, true));
			System.Threading.Thread listening = Ui.Field<System.Threading.Thread>(form, "serverThread");
			// buttonStart_Click toggles the server. The first click stops the listener and ends
			// serverThread within ten seconds; the second click listens again on the same port.
			Ui.Call(form, "buttonStart_Click", null, EventArgs.Empty);
			Assert.True(Ui.Listening(port, false));
			Assert.True(listening.Join(10000));
			Ui.Call(form, "buttonStart_Click", null, EventArgs.Empty);
			Assert.True(Ui.Listening(port, true));

			BinaryReader reader;
			BinaryWriter writer;
			using (TcpClient client = Protocol.Connect(port, "User1", out reader, out writer))
			{
				// Reading this byte shows that User1 was accepted before the disconnect.
				Assert.Equal(5, reader.ReadByte());  // the presentation list comes first
				// The user appears in comboBoxDisconnect only once the server has handled the
				// connect, so this polls for up to five seconds (100 times 50 ms).
				for (int i = 0; i < 100 && form.comboBoxDisconnect.Items.Count == 0; i++)
					System.Threading.Thread.Sleep(50);
				form.comboBoxDisconnect.SelectedItem = "User1";

				// Once the user is disconnected, the loop drains the rest of the welcome and then
				// fails at the end of the stream with EndOfStreamException, which is an
				// IOException.
				Ui.Call(form, "buttonDisconnectUser_Click", null, EventArgs.Empty);

				Assert.ThrowsAny<IOException>(new Action(delegate { while (true) reader.ReadByte(); }));
			}
		}

		[Fact]
		public void ServesKnownUsersTheListAndTheShowStateAndOnlyFilesInsideItsFolder()
		{
			string folder = Ui.NewFolder();
			Server.Converted(Server.Presentation(folder));
			File.WriteAllText(Path.Combine(folder, "talk", "1.JPG"), "slide");
			File.WriteAllText(Path.Combine(folder, "secret.txt"), "secret");
			int port;
			mainForm form = Server.Start(folder, out port);
			BinaryReader reader;
			BinaryWriter writer;

			// Bob is not a configured user, so the answer is a Disconnect with a non-empty reason
			// instead of the list.
			using (TcpClient client = Protocol.Connect(port, "Bob", out reader, out writer))
			{
				Assert.Equal(3, reader.ReadByte());  // Connection
				Assert.Equal(3, reader.ReadByte());  // Disconnect
				Assert.NotEmpty(reader.ReadString());
			}

			using (TcpClient client = Protocol.Connect(port, "User1", out reader, out writer))
			{
				Assert.Equal(5, reader.ReadByte());  // PresentationMsg
				Assert.Equal(1, reader.ReadByte());  // PresentationList
				Assert.Equal(1, reader.ReadInt32());
				Assert.Equal("talk.ppt", reader.ReadString());
				Assert.Equal(3, reader.ReadByte());  // Connection
				Assert.Equal(2, reader.ReadByte());  // Connected
				// Next comes the show state: no show running, a string the test skips, and slide
				// 1.
				Assert.False(reader.ReadBoolean());  // no show is running
				reader.ReadString();
				Assert.Equal(1, reader.ReadInt32());

				// A GetPicture request names the converted folder, a file count and each file
				// name. The reply repeats the folder and the count, then gives each name followed
				// by a length-prefixed body.
				writer.Write((byte)7);  // DataManipulationMsg
				writer.Write((byte)2);  // GetPicture
				writer.Write("talk");
				writer.Write(2);
				writer.Write("1.JPG");
				writer.Write("..\\secret.txt");
				writer.Flush();
				Assert.Equal(7, reader.ReadByte());
				Assert.Equal(1, reader.ReadByte());  // NewFile
				Assert.Equal("talk", reader.ReadString());
				Assert.Equal(2, reader.ReadInt32());
				Assert.Equal("1.JPG", reader.ReadString());
				Assert.Equal("slide", System.Text.Encoding.ASCII.GetString(reader.ReadBytes(reader.ReadInt32())));
				// A name that climbs out of the talk folder is echoed with a length of 0 and no
				// bytes, even though secret.txt exists one level up.
				Assert.Equal("..\\secret.txt", reader.ReadString());
				Assert.Equal(0, reader.ReadInt32());
			}
		}

		[Fact]
		public void TheShowMovesBroadcastsItsChangesClosesAndOffersARestartWhenItEnds()
		{
			mainForm form;
			BinaryReader reader;
			BinaryWriter writer;
			using (TcpClient client = Server.StartShow(out form, out reader, out writer))
			{
				Microsoft.Office.Interop.PowerPoint.SlideShowView view = Ui.Field<Microsoft.Office.Interop.PowerPoint.SlideShowView>(form, "view");
				Assert.Equal(1, view.CurrentShowPosition);

				// The first Next only plays the animation and tells clients nothing. The second
				// moves to slide 2 and is broadcast, including to the client that sent it.
				Protocol.Send(writer, 4, 1, 0);  // Navigation Next: plays slide 1's click animation
				Protocol.Send(writer, 4, 1, 0);  // Next: slide 2, which clients are told
				Assert.Equal(new byte[] { 4, 5 }, reader.ReadBytes(2));  // Navigation GoToSlideClient
				Assert.Equal(2, reader.ReadInt32());
				Assert.Equal(2, view.CurrentShowPosition);
				Protocol.Send(writer, 4, 3, 3);  // GotoSlide 3
				Server.WaitFor(delegate { return view.CurrentShowPosition == 3; });
				Protocol.Send(writer, 4, 2, 0);  // Prev
				Assert.Equal(new byte[] { 4, 5 }, reader.ReadBytes(2));
				Assert.Equal(2, reader.ReadInt32());

				// A move made in the show itself, not through a client, is broadcast as well, here
				// slide 3.
				view.Next();  // a change made in the show itself
				Assert.Equal(new byte[] { 4, 5 }, reader.ReadBytes(2));
				Assert.Equal(3, reader.ReadInt32());

				// When the show ends on its own, the server asks whether to restart. Yes starts a
				// new view that stays at slide 3.
				Ui.Reply asked = Ui.Answer(DialogResult.Yes);
				view.Exit();  // the show ends by itself
				Assert.Equal("Question", asked.Done());
				Assert.True(form.ViewStarted);
				Assert.Equal(3, Ui.Field<Microsoft.Office.Interop.PowerPoint.SlideShowView>(form, "view").CurrentShowPosition);

				Protocol.Send(writer, 5, 3, "");  // PresentationMsg ClosePresentation
				Server.WaitFor(delegate { return !form.ViewStarted && form.activePresentation == ""; });
			}
		}

		[Fact]
		public void TheOverlayDrawsStrokesTurnedAndDeletesAndHidesAsClientsAsk()
		{
			mainForm form;
			BinaryReader reader;
			BinaryWriter writer;
			using (TcpClient client = Server.StartShow(out form, out reader, out writer))
			{
				DrawOnScreen.formDrawing overlay = form.formDrawing;
				DataSet strokes = Ui.Field<DataSet>(overlay, "ds");
				// The overlay stays hidden until a client sends Show.
				Assert.True(overlay.IsHideDrawing);

				Protocol.Send(writer, 1, 4, 1);  // Drawings Show
				Server.WaitFor(delegate { return !overlay.IsHideDrawing; });
				// SendDrawing: a point from (100, 50) to (110, 60), red, pen 3, on slide 1
				Protocol.Send(writer, 2, 1, 1, 100, 50, 110, 60, (byte)255, (byte)0, (byte)0, 3, 1);
				Server.WaitFor(delegate { return strokes.Tables[0].Rows.Count > 0; });
				DataRow stroke = strokes.Tables[0].Rows[0];
				Rectangle screen = Screen.PrimaryScreen.Bounds;
				// Strokes are stored in screen coordinates turned a quarter: the client's y
				// becomes x measured from the right edge and scaled by width/320, and its x
				// becomes y scaled by height/240. On a 1920 by 1080 screen, the start (100, 50)
				// becomes x = 1920 - 50*6 = 1620 and y = 100*4.5 = 450.
				Assert.Equal(Convert.ToInt32(screen.Width - 50 * screen.Width / 320.0), stroke["StartPointX"]);
				Assert.Equal(Convert.ToInt32(100 * screen.Height / 240.0), stroke["StartPointY"]);
				Assert.Equal(Convert.ToInt32(screen.Width - 60 * screen.Width / 320.0), stroke["EndPointX"]);
				Assert.Equal(255, stroke["ColorR"]);

				// Delete clears slide 1's strokes. A blue stroke is then drawn again so that
				// DeleteAll has something to remove.
				Protocol.Send(writer, 1, 1, 1);  // Delete on slide 1
				Server.WaitFor(delegate { return strokes.Tables[0].Rows.Count == 0; });
				Protocol.Send(writer, 2, 1, 1, 100, 50, 110, 60, (byte)0, (byte)0, (byte)255, 3, 1);
				Server.WaitFor(delegate { return strokes.Tables[0].Rows.Count > 0; });
				Protocol.Send(writer, 1, 2, 0);  // DeleteAll
				Server.WaitFor(delegate { return strokes.Tables[0].Rows.Count == 0; });
				Protocol.Send(writer, 1, 3, 1);  // Hide
				Server.WaitFor(delegate { return overlay.IsHideDrawing; });

				// With drawings disabled in the options, Show is ignored. There is no change to
				// wait for, so the test sleeps a second and checks that the overlay is still
				// hidden.
				form.formOptions.options.ShowDrawings = false;
				Protocol.Send(writer, 1, 4, 1);  // Show, with drawings disabled
				System.Threading.Thread.Sleep(1000);
				Assert.True(overlay.IsHideDrawing);
			}
		}

		[Fact]
		public void AboutOpensTheAboutDialog()
		{
			int port;
			mainForm form = Server.Start(Ui.NewFolder(), out port);
			Ui.Reply shown = Ui.Answer(DialogResult.OK);
			Ui.Call(form, "menuItemAbout_Click", null, EventArgs.Empty);
			Assert.Equal("About SolleVo Presentation Server", shown.Done());
		}

		[Fact]
		public void DumpExceptionWritesTheLog()
		{
			string marker = "marker-" + Guid.NewGuid();
			Ui.NewFolder();
			// DumpException is static and writes to Sollevo.log in the application-data folder.
			// The log is opened with ReadWrite sharing so it can be read even if the program still
			// holds it open.
			mainForm.DumpException(new InvalidOperationException(marker));
			using (StreamReader log = new StreamReader(new FileStream(Path.Combine(Server.Config, "Sollevo.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
				Assert.Contains(marker, log.ReadToEnd());
		}
	}
}
