using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Sollevo.Tests
{
	public class ClientTests
	{
		[Fact]
		public void StartOpensOnlineTabsThenViewerTabs()
		{
			OptionsData data = new OptionsData();
			// Three of each kind: tabs 0 to 2 are online and 3 to 5 are viewers. ServerID is the
			// tab's index, while viewers are numbered from 1.
			data.Online = 3;
			data.Offline = 3;
			Client.Save(data);
			using (Client client = Client.Start())
			{
				for (int i = 0; i < 6; i++)
				{
					Assert.IsType(i < 3 ? typeof(tabPageLayout) : typeof(tabPageLayoutViewer), client.UI.tabs[i]);
					Assert.Equal(i, ((ITabPage)client.UI.tabs[i]).ServerID);
				}
				Assert.Equal("Viewer 1", client.UI.tabs[3].TabText);
				Assert.True(client.UI.tabs[3].IsViewer);

				// Six tabs overflow the strip: the drop-down button drawn over the last one opens
				// the list of tabs.
				TabControl.ColorTab strip = Ui.Field<TabControl.ColorTab>(client.UI, "tabControl1");
				client.Do(delegate
				{
					strip.Refresh();
					// A click 12 px from the right edge hits the drop-down button. It opens the
					// tab list without changing the selection.
					strip.HandleClick(strip.Width - 12, 10);
					Assert.True(Ui.Field<Control>(strip, "_TabSelector").Visible);
					Assert.Equal(0, strip.SelectedIndex);
				});
			}
		}

		[Fact]
		public void FirstStartHasOneTabOfEachKindAndArrowKeysNavigate()
		{
			// Checked before deleting, so only the test's own settings file is removed.
			Assert.StartsWith(Client.Config, OptionsData.SettingsFile);
			File.Delete(OptionsData.SettingsFile);

			OptionsData data = OptionsData.Load();

			Assert.Equal(1, data.Online);
			Assert.Equal(1, data.Offline);
			Assert.Equal(OptionsData.Functions.Next, data.Right);
			Assert.Equal(OptionsData.Functions.Prev, data.Left);
			// There is one functionality entry for each Functions value.
			Assert.Equal(Enum.GetValues(typeof(OptionsData.Functions)).Length, OptionsData.functionality.Length);
		}

		/// <summary>Opens the profile editor from the first tab's Edit button and runs the action on it.</summary>
		static void EditProfiles(Client client, Action<ProfileEditor> action)
		{
			// The Edit button opens formOptions modally, so it is posted. EndInvoke waits until OK
			// has closed the dialog.
			IAsyncResult edit = client.Post(delegate { Ui.Call(client.UI.tabs[0], "mEditProfileButton1_Click", null, EventArgs.Empty); });
			formOptions options = Ui.WaitForm<formOptions>();
			ProfileEditor editor = Ui.Field<ProfileEditor>(options, "tabPageProfile");
			client.Do(delegate
			{
				action(editor);
				Ui.Call(options, "menuItemOk_Click", null, EventArgs.Empty);
			});
			client.UI.EndInvoke(edit);
		}

		static void Fill(ProfileEditor editor, string name, string user, string port)
		{
			Ui.Field<TextBox>(editor, "mProfileNameTextBox").Text = name;
			Ui.Field<TextBox>(editor, "mUserNameTextBox").Text = user;
			Ui.Field<TextBox>(editor, "mServerIPAddrTextBox").Text = "127.0.0.1";
			Ui.Field<TextBox>(editor, "mServerPortTextBox").Text = port;
		}

		static string[] Profiles(Client client)
		{
			string[] names = null;
			client.Do(delegate
			{
				ComboBox combo = ((tabPageLayout)client.UI.tabs[0]).comboBoxProfile;
				names = new string[combo.Items.Count];
				combo.Items.CopyTo(names, 0);
			});
			return names;
		}

		[Fact]
		public void ProfilesAreAddedOverwrittenDiscardedDeletedAndKept()
		{
			Client.Save(new OptionsData());
			using (Client client = Client.Start())
			{
				EditProfiles(client, delegate(ProfileEditor editor)
				{
					// One OK box for each save.
					Ui.Reply told = Ui.Answer(DialogResult.OK, DialogResult.OK);
					Fill(editor, "Local", "User1", "9999");
					Ui.Call(editor, "mSaveButton_Click_1", null, EventArgs.Empty);
					Fill(editor, "Second", "Alice", "9998");
					Ui.Call(editor, "mSaveButton_Click_1", null, EventArgs.Empty);
					Assert.NotNull(told.Done());

					// Saving an existing name asks first; Yes overwrites, then an OK box follows.
					// The two captions come joined by '|'.
					told = Ui.Answer(DialogResult.Yes, DialogResult.OK);
					Fill(editor, "Local", "User1", "9997");
					Ui.Call(editor, "mSaveButton_Click_1", null, EventArgs.Empty);
					Assert.Contains("|", told.Done());
					// A new OptionsData starts with TestProfile, listed first.
					Assert.Equal(new object[] { "TestProfile", "Local", "Second" }, Ui.Field<ComboBox>(editor, "mProfileListComboBox").Items.Cast<object>());

					Ui.Field<TextBox>(editor, "mUserNameTextBox").Text = "changed";
					Ui.Call(editor, "mDiscardButton_Click_1", null, EventArgs.Empty);
					// Discard restores the saved values of the selected profile.
					Assert.Equal("User1", Ui.Field<TextBox>(editor, "mUserNameTextBox").Text);

					Ui.Field<ComboBox>(editor, "mProfileListComboBox").SelectedItem = "TestProfile";
					told = Ui.Answer(DialogResult.OK);
					Ui.Call(editor, "mDeleteButton_Click_1", null, EventArgs.Empty);
					Assert.NotNull(told.Done());
				});
				Assert.Equal(new[] { "Local", "Second" }, Profiles(client));
				Assert.True(client.Exit());
			}
			using (Client client = Client.Start())
			{
				Assert.Equal(new[] { "Local", "Second" }, Profiles(client));
				// The overwritten port lasts across the restart. Row 0 is Local once TestProfile
				// is deleted.
				Assert.Equal("9997", client.UI.optionData.userTable.Rows[0]["Port"]);
				EditProfiles(client, delegate(ProfileEditor editor)
				{
					Ui.Field<ComboBox>(editor, "mProfileListComboBox").SelectedItem = "Second";
					Ui.Reply told = Ui.Answer(DialogResult.OK);
					Ui.Call(editor, "mDeleteButton_Click_1", null, EventArgs.Empty);
					Assert.NotNull(told.Done());
				});
				Assert.Equal(new[] { "Local" }, Profiles(client));
			}
		}

		[Fact]
		public void OptionsOkKeepsCancelDropsAndTheyLastAcrossRestarts()
		{
			string folder = Ui.NewFolder();
			OptionsData data = new OptionsData();
			data.filepath = folder;
			Client.Save(data);
			using (Client client = Client.Start())
			{
				IAsyncResult shown = client.Post(delegate { Ui.Call(client.UI, "menuItemOptions_Click", null, EventArgs.Empty); });
				formOptions options = Ui.WaitForm<formOptions>();
				client.Do(delegate
				{
					Assert.Equal((int)OptionsTab.Presentation, Ui.Field<TabControl.ColorTab>(options, "tabControl1").SelectedIndex);
					Assert.Equal(folder, Ui.Field<TextBox>(options, "textBoxFolderPresentation").Text);
					Ui.Field<CheckBox>(options, "checkBoxStartPresentationSiml").Checked = true;
					Ui.Field<CheckBox>(options, "checkBoxIncludeViewers").Checked = true;
					Ui.Field<NumericUpDown>(options, "numericUpDown1").Value = 2;
					Ui.Field<ComboBox>(options, "comboBoxEnter").SelectedIndex = (int)OptionsData.Functions.SwitchPresentation;
					Ui.Reply warned = Ui.Answer(DialogResult.OK);
					Ui.Call(options, "menuItemOk_Click", null, EventArgs.Empty);
					// The change to the tab count is not applied now: right after OK, tabs[2] is
					// still empty.
					Assert.Equal("Warning", warned.Done());
				});
				client.UI.EndInvoke(shown);
				Assert.True(client.UI.optionData.IsStartSimultaneously);
				Assert.Null(client.UI.tabs[2]);

				shown = client.Post(delegate { Ui.Call(client.UI, "menuItemOptions_Click", null, EventArgs.Empty); });
				options = Ui.WaitForm<formOptions>();
				client.Do(delegate
				{
					Ui.Field<CheckBox>(options, "checkBoxStartPresentationSiml").Checked = false;
					// Cancel drops the change, so the earlier OK stands.
					Ui.Call(options, "menuItemCancel_Click", null, EventArgs.Empty);
				});
				client.UI.EndInvoke(shown);
				Assert.True(client.UI.optionData.IsStartSimultaneously);
			}
			using (Client client = Client.Start())
			{
				OptionsData kept = client.UI.optionData;
				Assert.True(kept.IsStartSimultaneously && kept.IncludeViewers);
				Assert.Equal(OptionsData.Functions.SwitchPresentation, kept.Enter);
				// After the restart there are two online tabs and then a viewer.
				Assert.IsType<tabPageLayout>(client.UI.tabs[1]);
				Assert.IsType<tabPageLayoutViewer>(client.UI.tabs[2]);
			}
		}

		[Fact]
		public void DeleteSelectedPresentationRemovesFolderAndEntry()
		{
			string folder = Ui.NewFolder();
			Directory.CreateDirectory(Path.Combine(folder, "demo"));
			Directory.CreateDirectory(Path.Combine(folder, "other"));
			OptionsData data = new OptionsData();
			data.filepath = folder;
			Client.Save(data);
			using (Client client = Client.Start())
			{
				tabPageLayoutViewer viewer = (tabPageLayoutViewer)client.UI.tabs[1];
				client.Do(delegate
				{
					Ui.Field<ListBox>(viewer, "listBoxAvailablePresentations").SelectedItem = "demo";
					Ui.Call(viewer, "menuItemDeletePresentation_Click", null, EventArgs.Empty);
				});
				// Only the selected folder is removed, and the selection moves to the remaining
				// entry.
				Assert.False(Directory.Exists(Path.Combine(folder, "demo")));
				Assert.True(Directory.Exists(Path.Combine(folder, "other")));
				Assert.Equal(new object[] { "other" }, client.UI.optionData.arrPresentations.ToArray());
				Assert.Equal("other", ((ITabPage)viewer).SelectedPresentation);
			}
		}

		[Fact]
		public void ExitEndsEveryLoopAndSavesOnAFreshAccount()
		{
			// A fresh account: the application-data folder does not exist yet.
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Client.Config, "fresh"));
			Client client;
			try
			{
				client = Client.Start();
				Assert.True(client.Exit());
				Assert.True(File.Exists(OptionsData.SettingsFile));
			}
			finally
			{
				// Restored even on failure, so later tests keep the shared folder.
				Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Client.Config);
			}
			Controlling control = client.UI.control;

			Assert.True(control.presentationForm.presentationThread.Join(10000));
			// Every Controlling thread must end within ten seconds (100 × 100 ms).
			for (int i = 0; i < 100 && (control.IsStarted || Controlling.ThreadCount > 0); i++)
				Thread.Sleep(100);
			Assert.False(control.IsStarted);
			Assert.Equal(0, Controlling.ThreadCount);
		}

		/// <summary>Settings whose profiles, one for each user name, reach a server on this machine.</summary>
		static OptionsData Settings(string folder, int port, params string[] users)
		{
			OptionsData data = new OptionsData();
			data.filepath = folder;
			foreach (string user in users)
				data.userTable.Rows.Add(new object[] { user, user, "127.0.0.1", port.ToString() });
			return data;
		}

		static void Connect(Client client, tabPageLayout tab)
		{
			client.Do(delegate { Ui.Call(tab, "buttonConnect1_Click", null, EventArgs.Empty); });
		}

		[Fact]
		public void ConnectListsTheServersPresentationsAndDisconnectAndRefusalsAreTold()
		{
			using (ServerProcess server = ServerProcess.Start())
			{
				OptionsData data = Settings(Ui.NewFolder(), server.Port, "Bob", "User1");
				// Rows 2 and 3 have an unreadable port and a host name. Both are refused, and the
				// Connect button is enabled again.
				data.userTable.Rows.Add(new object[] { "No port", "User1", "127.0.0.1", "abc" });
				data.userTable.Rows.Add(new object[] { "Host name", "User1", "localhost", server.Port.ToString() });
				Client.Save(data);
				using (Client client = Client.Start())
				{
					tabPageLayout tab = (tabPageLayout)client.UI.tabs[0];
					for (int profile = 2; profile < 4; profile++)
					{
						client.Do(delegate { tab.comboBoxProfile.SelectedIndex = profile; });
						Ui.Reply refused = Ui.Answer(DialogResult.OK);
						Connect(client, tab);
						Assert.Equal("Failed Connecting to Server", refused.Done());
						client.Do(delegate { Assert.True(Ui.Field<Control>(tab, "buttonConnect1").Enabled); });
					}

					client.Do(delegate { tab.comboBoxProfile.SelectedIndex = 0; });
					// Bob is unknown to the server, which disconnects him. Wait is used because
					// the box opens after Connect returns.
					Ui.Reply told = Ui.Answer(DialogResult.OK);
					Connect(client, tab);
					Assert.Equal("Disconnected", told.Wait());

					client.Do(delegate { tab.comboBoxProfile.SelectedIndex = 1; });
					Connect(client, tab);
					client.WaitFor(delegate { return tab.connected; });
					client.Do(delegate
					{
						Assert.Equal(new[] { "talk.ppt" }, Ui.Field<ComboBox>(tab, "comboBoxPresentation").DataSource);
						Assert.Equal("Disconnect", Ui.Field<Control>(tab, "buttonConnect1").Text);
					});

					// Connect while connected disconnects, with one box whose caption is empty.
					// The two seconds that follow check that no second box comes.
					told = Ui.Answer(DialogResult.OK);
					Connect(client, tab);
					Assert.Equal("", told.Wait());
					Ui.Reply more = Ui.Answer(DialogResult.OK);
					Thread.Sleep(2000);
					Assert.Null(more.Done());
					client.WaitFor(delegate { return !tab.connected && Ui.Field<Control>(tab, "buttonConnect1").Text == "Connect"; });

					server.Dispose();
					told = Ui.Answer(DialogResult.OK);
					Connect(client, tab);
					Assert.Equal("Failed Connecting to Server", told.Wait());
				}
			}
		}

		[Fact]
		public void DownloadFetchesThePresentationIntoThePresentationsFolder()
		{
			using (ServerProcess server = ServerProcess.Start())
			{
				string folder = Ui.NewFolder();
				Client.Save(Settings(folder, server.Port, "User1"));
				using (Client client = Client.Start())
				{
					tabPageLayout tab = (tabPageLayout)client.UI.tabs[0];
					Connect(client, tab);
					client.WaitFor(delegate { return tab.connected; });
					// Any problem box during both downloads is answered. Done at the end expects
					// none.
					Ui.Reply problem = Ui.Answer(DialogResult.OK);
					client.Do(delegate { Ui.Call(tab, "buttonDownload1_Click", null, EventArgs.Empty); });
					client.WaitFor(delegate { return ((ITabPage)tab).SelectedPresentation == "talk"; });

					foreach (string file in Directory.GetFiles(Path.Combine(server.Folder, "talk")))
						Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(folder, "talk", Path.GetFileName(file))));
					client.Do(delegate
					{
						ProgressBar progress = Ui.Field<ProgressBar>(tab, "mPresentationDownloadProgressBar");
						Assert.Equal(progress.Maximum, progress.Value);
						// The viewer tab also selects the downloaded presentation.
						Assert.Equal("talk", ((ITabPage)client.UI.tabs[1]).SelectedPresentation);
					});

					DateTime written = File.GetLastWriteTime(Path.Combine(folder, "talk", "1.JPG"));
					client.Do(delegate { Ui.Call(tab, "buttonDownload1_Click", null, EventArgs.Empty); });
					Thread.Sleep(2000);
					Assert.Null(problem.Done());
					// An unchanged write time shows the second download did not fetch the file
					// again.
					Assert.Equal(written, File.GetLastWriteTime(Path.Combine(folder, "talk", "1.JPG")));
				}
			}
		}
	}
}
