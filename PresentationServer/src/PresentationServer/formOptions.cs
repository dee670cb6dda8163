/*
 * A settings dialog that edits the server port, the drawing and storage flags, and the user list
 * held by the main form. On Load, the fields of the options instance fill the port box, the
 * drawings checkbox and the SQL radio button, and the user names in main.arrUsers fill the combo
 * box. The Add and Remove buttons change main.arrUsers directly and then refill the combo box. On
 * Closing, the control values are copied back into options and main.SaveConfig is called. Any
 * exception on that path cancels the close.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using XPButton;

namespace PresentationServer
{
	/// <summary>
	/// Summary description for formOptions.
	/// </summary>
	internal class formOptions : System.Windows.Forms.Form
	{
		#region variables
		/// <summary>
		/// Read on Load and written on Closing; the constructor replaces it with defaults, so
		/// stored values must be assigned before the form is shown.
		/// </summary>
		internal Options options;
		internal  mainForm main;
		private System.Windows.Forms.RadioButton radioButtonSQL;
		private System.Windows.Forms.RadioButton radioButtonMemory;
		private System.Windows.Forms.GroupBox groupBoxUserNames;
		private System.Windows.Forms.TextBox textBoxPort;
		private System.Windows.Forms.TextBox textBoxUsers;
		private System.Windows.Forms.ComboBox comboBoxUsers;
		private XPButton.XPButton buttonRemoveUser;
		private XPButton.XPButton buttonAddUser;
		private XPButton.XPButton buttonClose;
		private System.Windows.Forms.CheckBox checkBoxDisableDrawings;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox checkBoxAutomaticNetworkStart;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;
		#endregion

	   #region class Options
		/// <summary>
		/// Defaults are port 9999, drawings shown, SQL off and the directory set to the application
		/// startup path.
		/// </summary>
		internal class Options
		{
			internal string PresentationDirectory = Application.StartupPath;
			internal int port = 9999;
			internal bool UseSqlServer = false;
			internal bool ShowDrawings = true;
		}
		#endregion

		#region initialization
		/// <summary>
		/// main must be non-null, because Load, Closing and the user buttons all dereference it.
		/// </summary>
		internal formOptions(mainForm main)
		{
			//
			// Required for Windows Form Designer support
			//
			this.main = main;
			InitializeComponent();
			// Must exist before Load fires, since formOptions_Load reads every field from it.
			this.options = new Options();
			this.Closing +=new System.ComponentModel.CancelEventHandler(Options_Closing);
			this.Load +=new EventHandler(formOptions_Load);
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(formOptions));
			this.radioButtonSQL = new System.Windows.Forms.RadioButton();
			this.radioButtonMemory = new System.Windows.Forms.RadioButton();
			this.groupBoxUserNames = new System.Windows.Forms.GroupBox();
			this.comboBoxUsers = new System.Windows.Forms.ComboBox();
			this.buttonRemoveUser = new XPButton.XPButton();
			this.buttonAddUser = new XPButton.XPButton();
			this.textBoxUsers = new System.Windows.Forms.TextBox();
			this.textBoxPort = new System.Windows.Forms.TextBox();
			this.buttonClose = new XPButton.XPButton();
			this.checkBoxDisableDrawings = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.checkBoxAutomaticNetworkStart = new System.Windows.Forms.CheckBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.groupBoxUserNames.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// radioButtonSQL
			// 
			this.radioButtonSQL.Location = new System.Drawing.Point(360, 72);
			this.radioButtonSQL.Name = "radioButtonSQL";
			this.radioButtonSQL.Size = new System.Drawing.Size(152, 24);
			this.radioButtonSQL.TabIndex = 3;
			this.radioButtonSQL.Text = "Use sql desktop engine";
			this.radioButtonSQL.Visible = false;
			// 
			// radioButtonMemory
			// 
			this.radioButtonMemory.Checked = true;
			this.radioButtonMemory.Location = new System.Drawing.Point(352, 104);
			this.radioButtonMemory.Name = "radioButtonMemory";
			this.radioButtonMemory.Size = new System.Drawing.Size(224, 24);
			this.radioButtonMemory.TabIndex = 4;
			this.radioButtonMemory.TabStop = true;
			this.radioButtonMemory.Text = "Using memory for storing the drawings";
			this.radioButtonMemory.Visible = false;
			// 
			// groupBoxUserNames
			// 
			this.groupBoxUserNames.Controls.Add(this.comboBoxUsers);
			this.groupBoxUserNames.Controls.Add(this.buttonRemoveUser);
			this.groupBoxUserNames.Controls.Add(this.buttonAddUser);
			this.groupBoxUserNames.Controls.Add(this.textBoxUsers);
			this.groupBoxUserNames.Location = new System.Drawing.Point(12, 88);
			this.groupBoxUserNames.Name = "groupBoxUserNames";
			this.groupBoxUserNames.Size = new System.Drawing.Size(316, 80);
			this.groupBoxUserNames.TabIndex = 1;
			this.groupBoxUserNames.TabStop = false;
			this.groupBoxUserNames.Text = "Add and remove user names";
			// 
			// comboBoxUsers
			// 
			this.comboBoxUsers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxUsers.Location = new System.Drawing.Point(168, 16);
			this.comboBoxUsers.Name = "comboBoxUsers";
			this.comboBoxUsers.Size = new System.Drawing.Size(136, 21);
			this.comboBoxUsers.TabIndex = 4;
			// 
			// buttonRemoveUser
			// 
			this.buttonRemoveUser.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.buttonRemoveUser.BtnShape = XPButton.emunType.BtnShape.Rectangle;
			this.buttonRemoveUser.BtnStyle = XPButton.emunType.XPStyle.Silver;
			this.buttonRemoveUser.Location = new System.Drawing.Point(216, 48);
			this.buttonRemoveUser.Name = "buttonRemoveUser";
			this.buttonRemoveUser.Size = new System.Drawing.Size(88, 24);
			this.buttonRemoveUser.TabIndex = 5;
			this.buttonRemoveUser.Text = "Remove User";
			this.buttonRemoveUser.Click += new System.EventHandler(this.buttonRemoveUser_Click_1);
			// 
			// buttonAddUser
			// 
			this.buttonAddUser.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.buttonAddUser.BtnShape = XPButton.emunType.BtnShape.Rectangle;
			this.buttonAddUser.BtnStyle = XPButton.emunType.XPStyle.Silver;
			this.buttonAddUser.Location = new System.Drawing.Point(8, 48);
			this.buttonAddUser.Name = "buttonAddUser";
			this.buttonAddUser.Size = new System.Drawing.Size(88, 24);
			this.buttonAddUser.TabIndex = 3;
			this.buttonAddUser.Text = "Add User";
			this.buttonAddUser.Click += new System.EventHandler(this.buttonAddUser_Click_1);
			// 
			// textBoxUsers
			// 
			this.textBoxUsers.Location = new System.Drawing.Point(8, 16);
			this.textBoxUsers.Name = "textBoxUsers";
			this.textBoxUsers.Size = new System.Drawing.Size(144, 20);
			this.textBoxUsers.TabIndex = 2;
			this.textBoxUsers.Text = "";
			// 
			// textBoxPort
			// 
			this.textBoxPort.Location = new System.Drawing.Point(144, 48);
			this.textBoxPort.Name = "textBoxPort";
			this.textBoxPort.Size = new System.Drawing.Size(152, 20);
			this.textBoxPort.TabIndex = 1;
			this.textBoxPort.Text = "";
			this.toolTip1.SetToolTip(this.textBoxPort, "Enter network port for communication");
			// 
			// buttonClose
			// 
			this.buttonClose.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.buttonClose.BtnShape = XPButton.emunType.BtnShape.Rectangle;
			this.buttonClose.BtnStyle = XPButton.emunType.XPStyle.Silver;
			this.buttonClose.Location = new System.Drawing.Point(112, 200);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(88, 24);
			this.buttonClose.TabIndex = 7;
			this.buttonClose.Text = "Close";
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click_1);
			// 
			// checkBoxDisableDrawings
			// 
			this.checkBoxDisableDrawings.Location = new System.Drawing.Point(24, 176);
			this.checkBoxDisableDrawings.Name = "checkBoxDisableDrawings";
			this.checkBoxDisableDrawings.Size = new System.Drawing.Size(288, 24);
			this.checkBoxDisableDrawings.TabIndex = 6;
			this.checkBoxDisableDrawings.Text = "Disable presentation drawings";
			this.checkBoxDisableDrawings.CheckedChanged += new System.EventHandler(this.checkBoxDisableDrawings_CheckedChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 48);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(112, 16);
			this.label1.TabIndex = 15;
			this.label1.Text = "Server listening port";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.checkBoxAutomaticNetworkStart);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.textBoxPort);
			this.groupBox1.Location = new System.Drawing.Point(12, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(312, 72);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Network Options";
			// 
			// checkBoxAutomaticNetworkStart
			// 
			this.checkBoxAutomaticNetworkStart.Location = new System.Drawing.Point(16, 16);
			this.checkBoxAutomaticNetworkStart.Name = "checkBoxAutomaticNetworkStart";
			this.checkBoxAutomaticNetworkStart.Size = new System.Drawing.Size(256, 24);
			this.checkBoxAutomaticNetworkStart.TabIndex = 0;
			this.checkBoxAutomaticNetworkStart.Text = "Automatic start presentation server";
			// 
			// formOptions
			// 
			this.AcceptButton = this.buttonClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(346, 236);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.checkBoxDisableDrawings);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.radioButtonMemory);
			this.Controls.Add(this.radioButtonSQL);
			this.Controls.Add(this.groupBoxUserNames);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "formOptions";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Options";
			this.groupBoxUserNames.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Options_Closing
		private void Options_Closing(object sender, CancelEventArgs e)
		{
			try
			{	
				// int.Parse throws on empty or non-numeric text and on values outside the int
				// range; for example, "abc" or "99999999999" ends up in the catch below.
				options.port = int.Parse(textBoxPort.Text);
				 // The checkbox is inverted: checked means ShowDrawings is false.
				 options.ShowDrawings = !checkBoxDisableDrawings.Checked;
				options.UseSqlServer = radioButtonSQL.Checked;
				// Runs only after all three fields parse and assign; an exception thrown here also
				// cancels the close.
				main.SaveConfig();
			}
			catch
			{
				// Cancelling keeps the dialog open so the port can be corrected and the close
				// retried.
				e.Cancel = true;
				MessageBox.Show("Enter correct data");
			}
		}
		#endregion

		#region methods
		private void ReloadUserCombo()
		{
			comboBoxUsers.Items.Clear();
			comboBoxUsers.Text = "";
			foreach (User item in main.arrUsers)
			{
				comboBoxUsers.Items.Add( item.userName);
			}
			// Selects the last user; with an empty list Count - 1 is -1, which leaves nothing
			// selected.
			comboBoxUsers.SelectedIndex = comboBoxUsers.Items.Count -1;
		}
		#endregion

		#region formOptions_Load
		private void formOptions_Load(object sender, System.EventArgs e)
		{
			textBoxPort.Text = options.port.ToString();
			// Mirrors the inversion used on Closing, so a value round-trips unchanged.
			checkBoxDisableDrawings.Checked = !options.ShowDrawings;
			radioButtonSQL.Checked = options.UseSqlServer;
			comboBoxUsers.Items.Add(" Add new user ");
			ReloadUserCombo();
		}
		#endregion

		#region old functions
		private void buttonAddUser_Click(object sender, System.EventArgs e)
		{
			main.arrUsers.Add( new User( textBoxUsers.Text, false ,""));
			textBoxUsers.Text ="";
			ReloadUserCombo();
		}
	
		private void buttonRemoveUser_Click(object sender, System.EventArgs e)
		{
			if (main.arrUsers.Count >0)
			{
				int i= 0;
				foreach (User item in main.arrUsers)
				{
					if (item.userName == comboBoxUsers.Text)
						break;
					i++;
				}
				main.arrUsers.RemoveAt(i);
				textBoxUsers.Text = "";
			}
			ReloadUserCombo();
		}

		private void comboBoxUsers_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// An index of -1 means no selection, where SelectedItem would be null.
			if (comboBoxUsers.SelectedIndex > -1)
			{
				textBoxUsers.Text = comboBoxUsers.SelectedItem.ToString();
			}
		}
		#endregion

		#region buttonClose_Click_1
		private void buttonClose_Click_1(object sender, System.EventArgs e)
		{
			this.Close();
		}
		#endregion

		#region buttonAddUser_Click_1
		private void buttonAddUser_Click_1(object sender, System.EventArgs e)
		{
			// Empty names are ignored without a message.
			if (textBoxUsers.Text != string.Empty)
			{
				foreach (User item in main.arrUsers)
				{
					// The match is exact and case-sensitive, so "Bob" and "bob" count as different
					// users.
					if (item.userName == textBoxUsers.Text)
					{
						MessageBox.Show( "User name '" + textBoxUsers.Text + "' exists!" );
						return ;
					}
				}
				string newUserName = textBoxUsers.Text;
				// The user is added with false and an empty string as its other two arguments, the
				// same as the older add handler.
				main.arrUsers.Add( new User( newUserName , false ,""));
				textBoxUsers.Text = "";
				MessageBox.Show( "User " +  newUserName + " Added " );
				ReloadUserCombo();
			}
		}
		#endregion

		#region buttonRemoveUser_Click_1
		private void buttonRemoveUser_Click_1(object sender, System.EventArgs e)
		{
			if (main.arrUsers.Count >0)
			{
				int i= 0;
				// i ends as the index of the first user whose name equals the combo box text.
				foreach (User item in main.arrUsers)
				{
					if (item.userName == comboBoxUsers.Text)
					{
						MessageBox.Show( "User " +  item.userName + " deleted" );
						break;
					}
					i++;
				}
				// Removes only that first matching entry, and the combo box is then rebuilt from
				// the shortened list.
				main.arrUsers.RemoveAt(i);
				textBoxUsers.Text = "";
			}
			ReloadUserCombo();
		}
		#endregion

		private void checkBoxDisableDrawings_CheckedChanged(object sender, System.EventArgs e)
		{
		}

	}
}
