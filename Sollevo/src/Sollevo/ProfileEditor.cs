/*
 * A tab page edits connection profiles kept as rows of a shared DataTable, with ProfileName,
 * UserName, Ip and Port columns read as strings. The combo lists profile names, and mCurrentRow is
 * the row whose values the text boxes show. ReadValues copies that row into the boxes and
 * SaveValues copies the boxes back. The table comes in through the constructor. ProfileEditor_Load
 * must run before the list is usable, and setting ProfileName first preselects that profile. The
 * save, discard and delete buttons change the row and the list, and ProfileEditor_Closing offers
 * to save unsaved edits.
 */
namespace Sollevo
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Data;

    public class ProfileEditor : global::TabControl.ColorTabPage
    {
        private System.Windows.Forms.Label mSelectProfileLabel;
        private System.Windows.Forms.ComboBox mProfileListComboBox;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label mProfileNameLabel;
        private System.Windows.Forms.TextBox mUserNameTextBox;
        private System.Windows.Forms.TextBox mProfileNameTextBox;
        private System.Windows.Forms.TextBox mServerIPAddrTextBox;
        private System.Windows.Forms.TextBox mServerPortTextBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Null means the boxes hold a new, unsaved profile, and CheckForChanges then compares them
        /// with the defaults instead of a row.
        /// </summary>
        DataRow mCurrentRow = null;
        DataTable mProfileTable;
        private AdvancedControls.AdvancedButton mDiscardButton;
        private AdvancedControls.AdvancedButton mDeleteButton;
        private AdvancedControls.AdvancedButton mSaveButton;

        /// <summary>
        /// Private, so every instance gets its table through the public constructor, which chains
        /// here to build the controls first.
        /// </summary>
        private ProfileEditor()
        {
            InitializeComponent();
        }

        public ProfileEditor(DataTable profileTable) : this()
        {
            mProfileTable = profileTable;
        }

        /// <summary>
        /// Setting this before ProfileEditor_Load makes Load select and show the profile with that
        /// name.
        /// </summary>
        public string ProfileName
        {
            get { return mProfileNameTextBox.Text; }
            set { mProfileNameTextBox.Text = value; }
        }

        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ProfileEditor));
            this.mSelectProfileLabel = new System.Windows.Forms.Label();
            this.mProfileListComboBox = new System.Windows.Forms.ComboBox();
            this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mProfileNameLabel = new System.Windows.Forms.Label();
            this.mUserNameTextBox = new System.Windows.Forms.TextBox();
            this.mProfileNameTextBox = new System.Windows.Forms.TextBox();
            this.mServerIPAddrTextBox = new System.Windows.Forms.TextBox();
            this.mServerPortTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.mSaveButton = new AdvancedControls.AdvancedButton();
            this.mDiscardButton = new AdvancedControls.AdvancedButton();
            this.mDeleteButton = new AdvancedControls.AdvancedButton();
            // 
            // mSelectProfileLabel
            // 
            this.mSelectProfileLabel.Location = new System.Drawing.Point(16, 11);
            this.mSelectProfileLabel.Size = new System.Drawing.Size(100, 32);
            this.mSelectProfileLabel.Text = "Select Profile to View or Edit";
            // 
            // mProfileListComboBox
            // 
            this.mProfileListComboBox.Location = new System.Drawing.Point(120, 11);
            this.mProfileListComboBox.Size = new System.Drawing.Size(100, 21);
            this.mProfileListComboBox.SelectedIndexChanged += new System.EventHandler(this.mProfileListComboBox_SelectedIndexChanged);
            // 
            // mProfileNameLabel
            // 
            this.mProfileNameLabel.Location = new System.Drawing.Point(32, 46);
            this.mProfileNameLabel.Size = new System.Drawing.Size(72, 20);
            this.mProfileNameLabel.Text = "Connection Profile";
            // 
            // mUserNameTextBox
            // 
            this.mUserNameTextBox.Location = new System.Drawing.Point(120, 70);
            this.mUserNameTextBox.Text = "";
            // 
            // mProfileNameTextBox
            // 
            this.mProfileNameTextBox.Location = new System.Drawing.Point(120, 46);
            this.mProfileNameTextBox.Text = "";
            // 
            // mServerIPAddrTextBox
            // 
            this.mServerIPAddrTextBox.Location = new System.Drawing.Point(120, 94);
            this.mServerIPAddrTextBox.Text = "";
            // 
            // mServerPortTextBox
            // 
            this.mServerPortTextBox.Location = new System.Drawing.Point(120, 118);
            this.mServerPortTextBox.Text = "";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(32, 70);
            this.label1.Size = new System.Drawing.Size(72, 20);
            this.label1.Text = "User Name";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(16, 94);
            this.label2.Size = new System.Drawing.Size(104, 20);
            this.label2.Text = "Server IP Address";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(32, 118);
            this.label3.Size = new System.Drawing.Size(72, 20);
            this.label3.Text = "Server Port";
            // 
            // mSaveButton
            // 
            this.mSaveButton.Align = AdvancedControls.ButtonAlign.User;
            this.mSaveButton.BackDownColor = System.Drawing.Color.Black;
            this.mSaveButton.ButtonShape = AdvancedControls.ButtonShape.Rectangle;
            this.mSaveButton.DrawGradient = false;
            this.mSaveButton.Font = new System.Drawing.Font("Arial", 9.25F, System.Drawing.FontStyle.Bold);
            this.mSaveButton.ForeColor = System.Drawing.Color.LightCyan;
            this.mSaveButton.ForeDownColor = System.Drawing.Color.Gray;
            this.mSaveButton.GradientDirection = AdvancedControls.Direction.Vertical;
            this.mSaveButton.Icon = null;
            this.mSaveButton.IconMargin = 3;
            this.mSaveButton.IconShift = true;
            this.mSaveButton.IconTextSpace = 3;
            this.mSaveButton.ImageDown = ((System.Drawing.Bitmap)(resources.GetObject("mSaveButton.ImageDown")));
            this.mSaveButton.ImageUp = ((System.Drawing.Bitmap)(resources.GetObject("mSaveButton.ImageUp")));
            this.mSaveButton.Location = new System.Drawing.Point(16, 150);
            this.mSaveButton.Size = new System.Drawing.Size(64, 20);
            this.mSaveButton.Text = "Save";
            this.mSaveButton.TextShift = true;
            this.mSaveButton.TransparentIcon = true;
            this.mSaveButton.TransparentImage = true;
            this.mSaveButton.Click += new System.EventHandler(this.mSaveButton_Click_1);
            this.mSaveButton.Name = "mSaveButton";
            // 
            // mDiscardButton
            // 
            this.mDiscardButton.Align = AdvancedControls.ButtonAlign.User;
            this.mDiscardButton.BackDownColor = System.Drawing.Color.Black;
            this.mDiscardButton.ButtonShape = AdvancedControls.ButtonShape.Rectangle;
            this.mDiscardButton.DrawGradient = false;
            this.mDiscardButton.Font = new System.Drawing.Font("Arial", 9.25F, System.Drawing.FontStyle.Bold);
            this.mDiscardButton.ForeColor = System.Drawing.Color.LightCyan;
            this.mDiscardButton.ForeDownColor = System.Drawing.Color.Gray;
            this.mDiscardButton.GradientDirection = AdvancedControls.Direction.Vertical;
            this.mDiscardButton.Icon = null;
            this.mDiscardButton.IconMargin = 3;
            this.mDiscardButton.IconShift = true;
            this.mDiscardButton.IconTextSpace = 3;
            this.mDiscardButton.ImageDown = ((System.Drawing.Bitmap)(resources.GetObject("mDiscardButton.ImageDown")));
            this.mDiscardButton.ImageUp = ((System.Drawing.Bitmap)(resources.GetObject("mDiscardButton.ImageUp")));
            this.mDiscardButton.Location = new System.Drawing.Point(88, 150);
            this.mDiscardButton.Size = new System.Drawing.Size(64, 20);
            this.mDiscardButton.Text = "Discard";
            this.mDiscardButton.TextShift = true;
            this.mDiscardButton.TransparentIcon = true;
            this.mDiscardButton.TransparentImage = true;
            this.mDiscardButton.Click += new System.EventHandler(this.mDiscardButton_Click_1);
            this.mDiscardButton.Name = "mDiscardButton";
            // 
            // mDeleteButton
            // 
            this.mDeleteButton.Align = AdvancedControls.ButtonAlign.User;
            this.mDeleteButton.BackDownColor = System.Drawing.Color.Black;
            this.mDeleteButton.ButtonShape = AdvancedControls.ButtonShape.Rectangle;
            this.mDeleteButton.DrawGradient = false;
            this.mDeleteButton.Font = new System.Drawing.Font("Arial", 9.25F, System.Drawing.FontStyle.Bold);
            this.mDeleteButton.ForeColor = System.Drawing.Color.LightCyan;
            this.mDeleteButton.ForeDownColor = System.Drawing.Color.Gray;
            this.mDeleteButton.GradientDirection = AdvancedControls.Direction.Vertical;
            this.mDeleteButton.Icon = null;
            this.mDeleteButton.IconMargin = 3;
            this.mDeleteButton.IconShift = true;
            this.mDeleteButton.IconTextSpace = 3;
            this.mDeleteButton.ImageDown = ((System.Drawing.Bitmap)(resources.GetObject("mDeleteButton.ImageDown")));
            this.mDeleteButton.ImageUp = ((System.Drawing.Bitmap)(resources.GetObject("mDeleteButton.ImageUp")));
            this.mDeleteButton.Location = new System.Drawing.Point(160, 150);
            this.mDeleteButton.Size = new System.Drawing.Size(64, 20);
            this.mDeleteButton.Text = "Delete";
            this.mDeleteButton.TextShift = true;
            this.mDeleteButton.TransparentIcon = true;
            this.mDeleteButton.TransparentImage = true;
            this.mDeleteButton.Click += new System.EventHandler(this.mDeleteButton_Click_1);
            this.mDeleteButton.Name = "mDeleteButton";
            // 
            // ProfileEditor
            // 
            this.ClientSize = new System.Drawing.Size(240, 293);
            this.Controls.Add(this.mDeleteButton);
            this.Controls.Add(this.mDiscardButton);
            this.Controls.Add(this.mSaveButton);
            this.Controls.Add(this.mProfileNameLabel);
            this.Controls.Add(this.mUserNameTextBox);
            this.Controls.Add(this.mProfileNameTextBox);
            this.Controls.Add(this.mServerIPAddrTextBox);
            this.Controls.Add(this.mServerPortTextBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.mSelectProfileLabel);
            this.Controls.Add(this.mProfileListComboBox);
            this.Text = "Profile Editor";

        }

        /// <summary>
        /// Lists every live profile name in table order. When the name box already matches a row,
        /// Load reads that row and selects its index, and the selection raises
        /// SelectedIndexChanged, which reads the row again. Example: rows A, B and C with the box
        /// set to "B" give index 1. With no match, or an empty box, the fields get the defaults.
        /// </summary>
        internal void ProfileEditor_Load(object sender, System.EventArgs e)
        {
            int profileCount = 0;
            int currentProfileIndex = -1;
            // Select gives the rows in table order, leaving out deleted ones, whose fields can no
            // longer be read.
            foreach (DataRow row in mProfileTable.Select())
            {
                if ((mProfileNameTextBox.Text != string.Empty) && (mProfileNameTextBox.Text == (string)row["ProfileName"]))
                {
                    currentProfileIndex = profileCount;
                    mCurrentRow = row;
                    ReadValues();
                }
                
                profileCount ++;

                mProfileListComboBox.Items.Add(row["ProfileName"]);
            }

            if (currentProfileIndex != -1)
                mProfileListComboBox.SelectedIndex = currentProfileIndex;
            else
                RestoreDefaultValues();
        }
        
        private void mSaveButton_Click(object sender, System.EventArgs e)
        {
            if ((mProfileListComboBox.SelectedIndex == -1) || (mProfileNameTextBox.Text != (string)mProfileListComboBox.SelectedItem))
            {
                DataRow profileRow = null;
                foreach (DataRow row in mProfileTable.Select())
                {
                    if ((string)row["ProfileName"] == mProfileNameTextBox.Text)
                    {
                        if (MessageBox.Show("Specified Profile name already exists, Overwrite profile?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        {
                            profileRow = row;
                            break;
                        }
                        else
                            return;
                    }
                }
                if (profileRow == null)
                    profileRow = mProfileTable.NewRow();

                mCurrentRow = profileRow;
                SaveValues();
                if (profileRow.RowState == DataRowState.Detached)
                    mProfileTable.Rows.Add(profileRow);

                SelectSavedProfile();

            }
            else
                SaveValues();
        }

        /// <summary>
        /// Selects the saved profile in the combo. An overwritten profile is already listed; a new
        /// one is added, and Add returns its index. Selecting it raises SelectedIndexChanged, which
        /// reloads the fields from the saved row.
        /// </summary>
        private void SelectSavedProfile()
        {
            int index = mProfileListComboBox.Items.IndexOf(mCurrentRow["ProfileName"]);
            mProfileListComboBox.SelectedIndex = index != -1 ? index : mProfileListComboBox.Items.Add(mCurrentRow["ProfileName"]);
        }

        /// <summary>
        /// Loads the first row whose name equals the selected item. With no selection the fields go
        /// back to the defaults and no row is current.
        /// </summary>
        private void mProfileListComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (mProfileListComboBox.SelectedIndex != -1)
            {
                foreach (DataRow row in mProfileTable.Select())
                {
                    if ((string)mProfileListComboBox.SelectedItem == (string)row["ProfileName"])
                    {
                        mCurrentRow = row;
                        ReadValues();
                        break;
                    }
                }
            }
            else
            {
                RestoreDefaultValues();
                mCurrentRow = null;
            }
        }

        private void mDiscardButton_Click(object sender, System.EventArgs e)
        {
            if ((mProfileListComboBox.SelectedIndex != -1) && (mCurrentRow != null))
                ReadValues();
            else
                RestoreDefaultValues();
        }

        /// <summary>
        /// The defaults are empty text and port 9999. CheckForChanges treats exactly these values
        /// as unchanged when no row is current.
        /// </summary>
        private void RestoreDefaultValues()
        {
            mUserNameTextBox.Text = string.Empty;
            mProfileNameTextBox.Text = string.Empty;
            mServerIPAddrTextBox.Text = string.Empty;
            mServerPortTextBox.Text = "9999";

            mCurrentRow = null;
            
        }

        /// <summary>
        /// mCurrentRow must be non-null. The save handlers set it before calling here.
        /// </summary>
        private void SaveValues()
        {
            mCurrentRow["ProfileName"] = mProfileNameTextBox.Text;
            mCurrentRow["UserName"] = mUserNameTextBox.Text;
            mCurrentRow["Ip"] = mServerIPAddrTextBox.Text;
            mCurrentRow["Port"] = mServerPortTextBox.Text;
        }

        /// <summary>
        /// Each column is cast to string, so every column read here must hold a string value.
        /// </summary>
        private void ReadValues()
        {
            mProfileNameTextBox.Text = (string)mCurrentRow["ProfileName"];
            mServerIPAddrTextBox.Text = (string)mCurrentRow["Ip"];
            mServerPortTextBox.Text = (string)mCurrentRow["Port"];
            mUserNameTextBox.Text = (string)mCurrentRow["UserName"];
        }

        /// <summary>
        /// Returns true when any box differs from mCurrentRow or, with no current row, from the
        /// defaults. Example: no row and port "8080" counts as a change.
        /// </summary>
        private bool CheckForChanges()
        {
            if (mCurrentRow != null)
            {
                if ((mProfileNameTextBox.Text != (string)mCurrentRow["ProfileName"]) ||
                    (mServerIPAddrTextBox.Text != (string)mCurrentRow["Ip"]) ||
                    (mServerPortTextBox.Text != (string)mCurrentRow["Port"]) ||
                    (mUserNameTextBox.Text != (string)mCurrentRow["UserName"]))
                        return true;
            }
            if (mCurrentRow == null)
            {
                if ((mProfileNameTextBox.Text != string.Empty) ||
                    (mServerIPAddrTextBox.Text != string.Empty) ||
                    (mServerPortTextBox.Text != "9999") ||
                    (mUserNameTextBox.Text != string.Empty))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// When there are changes: Yes saves through mSaveButton_Click and lets the close go on, No
        /// closes without saving, and Cancel keeps the page open.
        /// </summary>
        internal void ProfileEditor_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (CheckForChanges())
            {
                DialogResult result = MessageBox.Show("Unsaved Changes in the current profile exsist, Save Them?", "Unsaved Changes", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (result == DialogResult.Yes)
                    mSaveButton_Click(sender, null);
                if (result == DialogResult.Cancel)
                    e.Cancel = true;
            }
        }

        private void mDeleteButton_Click(object sender, System.EventArgs e)
        {
            if (mCurrentRow != null)
            {
                if (mProfileListComboBox.SelectedIndex != -1)
                    mProfileListComboBox.Items.RemoveAt(mProfileListComboBox.SelectedIndex);
                mCurrentRow.Delete();
                mProfileListComboBox.SelectedIndex = -1;
            }

        }

        /// <summary>
        /// Saves as a new or overwritten profile when nothing is selected or the name was edited,
        /// and otherwise updates the selected row in place. Example: with "Home" selected and the
        /// name changed to "Work", an existing Work row is overwritten after Yes, or a new row is
        /// added, and Home stays as it was. Answering No saves nothing.
        /// </summary>
        private void mSaveButton_Click_1(object sender, System.EventArgs e)
        {
            if ((mProfileListComboBox.SelectedIndex == -1) || (mProfileNameTextBox.Text != (string)mProfileListComboBox.SelectedItem))
            {
                DataRow profileRow = null;
                foreach (DataRow row in mProfileTable.Select())
                {
                    if ((string)row["ProfileName"] == mProfileNameTextBox.Text)
                    {
                        if (MessageBox.Show("Specified Profile name already exists, Overwrite profile?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        {
                            profileRow = row;
                            break;
                        }
                        else
                            return;
                    }
                }
                // NewRow gives a Detached row with the table's columns. It is filled before Add,
                // so the table never holds an empty profile.
                if (profileRow == null)
                    profileRow = mProfileTable.NewRow();

                mCurrentRow = profileRow;
                SaveValues();
                MessageBox.Show("User " + mCurrentRow["ProfileName"].ToString() + " Added");
                if (profileRow.RowState == DataRowState.Detached)
                    mProfileTable.Rows.Add(profileRow);

                // Runs after the row is in the table, so the combo selection change finds the row
                // when it reloads the fields.
                SelectSavedProfile();

            }
            else
                SaveValues();
        }

        /// <summary>
        /// Puts the boxes back to the current row's values, or to the defaults when nothing is
        /// selected or no row is current.
        /// </summary>
        private void mDiscardButton_Click_1(object sender, System.EventArgs e)
        {
            if ((mProfileListComboBox.SelectedIndex != -1) && (mCurrentRow != null))
                ReadValues();
            else
                RestoreDefaultValues();
        }

        /// <summary>
        /// Deletes the current profile and empties the fields. With no current row it does nothing.
        /// </summary>
        private void mDeleteButton_Click_1(object sender, System.EventArgs e)
        {
            if (mCurrentRow != null)
            {
                MessageBox.Show("User " + mCurrentRow["ProfileName"].ToString() + " Deleted");
                // Once deleted, the row is no longer returned by Select, so later name lookups
                // skip it.
                mCurrentRow.Delete();
                // Removed after the row is deleted: under Mono removing the selected item raises
                // SelectedIndexChanged, which clears mCurrentRow.
                if (mProfileListComboBox.SelectedIndex != -1)
                    mProfileListComboBox.Items.RemoveAt(mProfileListComboBox.SelectedIndex);
                // Leaves no profile selected. RestoreDefaultValues then resets the boxes and
                // mCurrentRow directly, whether or not a selection event fired.
                mProfileListComboBox.SelectedIndex = -1;
                RestoreDefaultValues();
            }

        }

    }
}
