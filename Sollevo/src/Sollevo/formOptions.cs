/*
 * Edits a shared OptionsData object in place, as a tabbed dialog with Keys, Presentations and
 * profile-editor pages. On Load it copies the presentation path, start flags, tab counts and nine
 * key bindings into the controls, filling each key combo from OptionsData.functionality first. On
 * Closing, unless Cancel was chosen, it writes the control values back into the same object. The
 * profile page is built in the constructor from data.userTable and gets its own load and close
 * steps from this form's handlers. OK and Cancel both just call Close, and the IsCancel flag
 * decides whether Closing saves.
 */
using Microsoft.WindowsCE.Forms;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Sollevo
{
    /// <summary>
    /// Klasa okna opcji programu
    /// </summary>
	internal class formOptions : Form
	{
        /// <summary>
        /// Właściwość dostępu do nazwy profilu
        /// </summary>
        public string ProfileName
        {
            // Passes straight through to the profile editor page, which exists only once the
            // constructor has run.
            get { return tabPageProfile.ProfileName; }
            set { tabPageProfile.ProfileName = value; }
        }
        /// <summary>
        /// Ścieżka do folderu z prezentacjami
        /// </summary>
        internal string dir_presentation = "/Program Files/";

        private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;

        private MainMenu mainMenu1;

        /// <summary>
        /// Held by reference, so values written in formOptions_Closing reach the caller directly;
        /// nothing is returned.
        /// </summary>
        private OptionsData data;
        private TabControl.ColorTab tabControl1;
        private TabControl.ColorTabPage tabPage1;
        private TabControl.ColorTabPage tabPage2;
        /// <summary>
        /// Not created in InitializeComponent but in the constructor, because it needs
        /// data.userTable.
        /// </summary>
        private ProfileEditor tabPageProfile;
        
        private Label labelButtonLeft;
        private Label labelButtonRight;
        private Label labelButtonDown;
        private Label labelButtonUp;
        private Label labelButtonEnter;
        private Label labelButton1;
        private Label labelButton2;
        private Label labelButton3;
        private Label labelButton4;
        private ComboBox comboBoxEnter;
        private ComboBox comboBoxButtonLeft;
        private ComboBox comboBoxButtonRight;
        private ComboBox comboBoxButtonDown;
        private ComboBox comboBoxButtonUp;
        private ComboBox comboBoxButton1;
        private ComboBox comboBoxButton2;
        private ComboBox comboBoxButton3;
        private ComboBox comboBoxButton4;
        private MenuItem menuItemOk;
        private MenuItem menuItemCancel;
        private CheckBox checkBoxIncludeViewers;
        private CheckBox checkBoxStartPresentationSiml;
        private TextBox textBoxFolderPresentation;
        private Label labelPresentationPath;
        private ImageList imageList1;
        private Label labelOnlinePresentations;
        private Label label7;
        private MenuItem menuItem1;
        private MenuItem menuItem2;
        private NumericUpDown numericUpDown1;
        private NumericUpDown numericUpDown2;

        /// <summary>
        /// Konstruktor klasy
        /// </summary>
        /// <param name="data">Wartości przechowywane w pamięci</param>
        /// <param name="optionsIndex">Indeks zakładki z opcjami</param>
        internal formOptions(OptionsData data,OptionsTab optionsIndex)
		{
            this.data = data;
			InitializeComponent();           
			tabControl1.ShowTabSelector = TabControl.ShowTabSelector.Always;
			tabControl1.ColorTabStyle.ShowGradient = true;
			tabControl1.ColorTabStyle.ShowSeparator = true;
            tabPage1.ImageIndex = 1;
            this.tabPage1.BackColor = Color.PaleTurquoise;
            this.tabPage2.ImageIndex = 0;
            this.tabPage2.BackColor = Color.PaleTurquoise;
            // Must come after InitializeComponent, since the page is added to tabControl1, which
            // InitializeComponent creates.
            this.tabPageProfile = new ProfileEditor(this.data.userTable);
            this.tabPageProfile.TabText = "Profile Editor";
            this.tabControl1.ColorTabPages.Add(this.tabPageProfile);
            this.tabPageProfile.ImageIndex = 2;
            this.tabPageProfile.BackColor = Color.PaleTurquoise;
            // Set only after the profile page is added, so an OptionsTab value pointing at that
            // third page has a page to select.
            tabControl1.SelectedIndex = (int)optionsIndex;
            // The ImageIndex values 1, 0 and 2 set above index into this list's three 16x16
            // images, loaded in InitializeComponent.
            this.tabControl1.ImageList = imageList1;
		}
        /// <summary>
        /// Utylizuje zasoby okna, oraz klasy potomne
        /// </summary>
        /// <param name="disposing">True jeżeli powinno zostać użyte</param>
		protected override void Dispose(bool disposing)
		{
			// Only the base disposal runs; no extra resources are released here.
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Sollevo.formOptions));
			this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.tabControl1 = new TabControl.ColorTab();
			this.tabPage2 = new TabControl.ColorTabPage();
			this.numericUpDown2 = new System.Windows.Forms.NumericUpDown();
			this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
			this.label7 = new System.Windows.Forms.Label();
			this.labelOnlinePresentations = new System.Windows.Forms.Label();
			this.labelPresentationPath = new System.Windows.Forms.Label();
			this.textBoxFolderPresentation = new System.Windows.Forms.TextBox();
			this.checkBoxIncludeViewers = new System.Windows.Forms.CheckBox();
			this.checkBoxStartPresentationSiml = new System.Windows.Forms.CheckBox();
			this.tabPage1 = new TabControl.ColorTabPage();
			this.labelButtonLeft = new System.Windows.Forms.Label();
			this.labelButtonRight = new System.Windows.Forms.Label();
			this.labelButtonDown = new System.Windows.Forms.Label();
			this.labelButtonUp = new System.Windows.Forms.Label();
			this.labelButtonEnter = new System.Windows.Forms.Label();
			this.labelButton1 = new System.Windows.Forms.Label();
			this.labelButton2 = new System.Windows.Forms.Label();
			this.labelButton3 = new System.Windows.Forms.Label();
			this.labelButton4 = new System.Windows.Forms.Label();
			this.comboBoxEnter = new System.Windows.Forms.ComboBox();
			this.comboBoxButtonLeft = new System.Windows.Forms.ComboBox();
			this.comboBoxButtonRight = new System.Windows.Forms.ComboBox();
			this.comboBoxButtonDown = new System.Windows.Forms.ComboBox();
			this.comboBoxButtonUp = new System.Windows.Forms.ComboBox();
			this.comboBoxButton1 = new System.Windows.Forms.ComboBox();
			this.comboBoxButton2 = new System.Windows.Forms.ComboBox();
			this.comboBoxButton3 = new System.Windows.Forms.ComboBox();
			this.comboBoxButton4 = new System.Windows.Forms.ComboBox();
			this.menuItemOk = new System.Windows.Forms.MenuItem();
			this.menuItemCancel = new System.Windows.Forms.MenuItem();
			this.imageList1 = new System.Windows.Forms.ImageList();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "   OK     ";
			this.menuItem1.Click += new System.EventHandler(this.menuItemOk_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "   Cancel   ";
			this.menuItem2.Click += new System.EventHandler(this.menuItemCancel_Click);
			// 
			// tabControl1
			// 
			this.tabControl1.BackColor = System.Drawing.Color.Transparent;
			this.tabControl1.ColorTabPosition = TabControl.ColorTabPosition.Top;
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.ImageList = null;
			this.tabControl1.SelectedIndex = 1;
			this.tabControl1.SelectedTab = this.tabPage1;
			this.tabControl1.ShowTabSelector = TabControl.ShowTabSelector.Always;
			this.tabControl1.Size = new System.Drawing.Size(240, 272);
			// 
			// tabPage2
			// 
			this.tabPage2.BackColor = System.Drawing.Color.PaleTurquoise;
			this.tabPage2.Controls.Add(this.numericUpDown2);
			this.tabPage2.Controls.Add(this.numericUpDown1);
			this.tabPage2.Controls.Add(this.label7);
			this.tabPage2.Controls.Add(this.labelOnlinePresentations);
			this.tabPage2.Controls.Add(this.labelPresentationPath);
			this.tabPage2.Controls.Add(this.textBoxFolderPresentation);
			this.tabPage2.Controls.Add(this.checkBoxIncludeViewers);
			this.tabPage2.Controls.Add(this.checkBoxStartPresentationSiml);
			this.tabPage2.ImageIndex = -1;
			this.tabPage2.Location = new System.Drawing.Point(2, 21);
			this.tabPage2.Size = new System.Drawing.Size(0, 249);
			this.tabPage2.TabText = " Presentations";
			// 
			// numericUpDown2
			// 
			this.numericUpDown2.Location = new System.Drawing.Point(168, 144);
			this.numericUpDown2.Maximum = new decimal(new int[] {
            3,
            0,
            0,
            0});
			this.numericUpDown2.Size = new System.Drawing.Size(56, 20);
			// 
			// numericUpDown1
			// 
			this.numericUpDown1.Location = new System.Drawing.Point(168, 112);
			this.numericUpDown1.Maximum = new decimal(new int[] {
            3,
            0,
            0,
            0});
			this.numericUpDown1.Size = new System.Drawing.Size(56, 20);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(8, 147);
			this.label7.Size = new System.Drawing.Size(112, 20);
			this.label7.Text = "Viewer tab count";
			// 
			// labelOnlinePresentations
			// 
			this.labelOnlinePresentations.Location = new System.Drawing.Point(8, 115);
			this.labelOnlinePresentations.Size = new System.Drawing.Size(112, 20);
			this.labelOnlinePresentations.Text = "Online tab count";
			// 
			// labelPresentationPath
			// 
			this.labelPresentationPath.Location = new System.Drawing.Point(8, 8);
			this.labelPresentationPath.Size = new System.Drawing.Size(168, 16);
			this.labelPresentationPath.Text = "Path to presentation";
			// 
			// textBoxFolderPresentation
			// 
			this.textBoxFolderPresentation.Location = new System.Drawing.Point(8, 24);
			this.textBoxFolderPresentation.Size = new System.Drawing.Size(216, 20);
			this.textBoxFolderPresentation.Text = "/Program Files/Presentations";
			// 
			// checkBoxIncludeViewers
			// 
			this.checkBoxIncludeViewers.Location = new System.Drawing.Point(8, 80);
			this.checkBoxIncludeViewers.Size = new System.Drawing.Size(220, 20);
			this.checkBoxIncludeViewers.Text = "Include viewers in simultaneous start";
			// 
			// checkBoxStartPresentationSiml
			// 
			this.checkBoxStartPresentationSiml.Location = new System.Drawing.Point(8, 56);
			this.checkBoxStartPresentationSiml.Size = new System.Drawing.Size(216, 20);
			this.checkBoxStartPresentationSiml.Text = "Start presentation Simultaneously";
			// 
			// tabPage1
			// 
			this.tabPage1.BackColor = System.Drawing.Color.Transparent;
			this.tabPage1.Controls.Add(this.labelButtonLeft);
			this.tabPage1.Controls.Add(this.labelButtonRight);
			this.tabPage1.Controls.Add(this.labelButtonDown);
			this.tabPage1.Controls.Add(this.labelButtonUp);
			this.tabPage1.Controls.Add(this.labelButtonEnter);
			this.tabPage1.Controls.Add(this.labelButton1);
			this.tabPage1.Controls.Add(this.labelButton2);
			this.tabPage1.Controls.Add(this.labelButton3);
			this.tabPage1.Controls.Add(this.labelButton4);
			this.tabPage1.Controls.Add(this.comboBoxEnter);
			this.tabPage1.Controls.Add(this.comboBoxButtonLeft);
			this.tabPage1.Controls.Add(this.comboBoxButtonRight);
			this.tabPage1.Controls.Add(this.comboBoxButtonDown);
			this.tabPage1.Controls.Add(this.comboBoxButtonUp);
			this.tabPage1.Controls.Add(this.comboBoxButton1);
			this.tabPage1.Controls.Add(this.comboBoxButton2);
			this.tabPage1.Controls.Add(this.comboBoxButton3);
			this.tabPage1.Controls.Add(this.comboBoxButton4);
			this.tabPage1.ImageIndex = -1;
			this.tabPage1.Location = new System.Drawing.Point(2, 21);
			this.tabPage1.Size = new System.Drawing.Size(236, 249);
			this.tabPage1.TabText = " Keys";
			this.tabPage1.Text = "Keys";
			// 
			// labelButtonLeft
			// 
			this.labelButtonLeft.Location = new System.Drawing.Point(10, 109);
			this.labelButtonLeft.Size = new System.Drawing.Size(32, 20);
			this.labelButtonLeft.Text = "Left";
			// 
			// comboBoxButtonLeft
			// 
			this.comboBoxButtonLeft.Location = new System.Drawing.Point(80, 109);
			this.comboBoxButtonLeft.Size = new System.Drawing.Size(136, 21);
			// 
			// labelButtonRight
			// 
			this.labelButtonRight.Location = new System.Drawing.Point(10, 83);
			this.labelButtonRight.Size = new System.Drawing.Size(32, 16);
			this.labelButtonRight.Text = "Right";
			// 
			// comboBoxButtonRight
			// 
			this.comboBoxButtonRight.Location = new System.Drawing.Point(80, 83);
			this.comboBoxButtonRight.Size = new System.Drawing.Size(136, 21);
			// 
			// labelButtonDown
			// 
			this.labelButtonDown.Location = new System.Drawing.Point(10, 57);
			this.labelButtonDown.Size = new System.Drawing.Size(40, 16);
			this.labelButtonDown.Text = "Down";
			// 
			// comboBoxButtonDown
			// 
			this.comboBoxButtonDown.Location = new System.Drawing.Point(80, 57);
			this.comboBoxButtonDown.Size = new System.Drawing.Size(136, 21);
			// 
			// labelButtonUp
			// 
			this.labelButtonUp.Location = new System.Drawing.Point(10, 31);
			this.labelButtonUp.Size = new System.Drawing.Size(24, 16);
			this.labelButtonUp.Text = "Up";
			// 
			// comboBoxButtonUp
			// 
			this.comboBoxButtonUp.Location = new System.Drawing.Point(80, 31);
			this.comboBoxButtonUp.Size = new System.Drawing.Size(136, 21);
			// 
			// labelButtonEnter
			// 
			this.labelButtonEnter.Location = new System.Drawing.Point(10, 5);
			this.labelButtonEnter.Size = new System.Drawing.Size(32, 16);
			this.labelButtonEnter.Text = "Enter";
			// 
			// comboBoxEnter
			// 
			this.comboBoxEnter.Location = new System.Drawing.Point(80, 5);
			this.comboBoxEnter.Size = new System.Drawing.Size(136, 21);
			// 
			// comboBoxButton1
			// 
			this.comboBoxButton1.Location = new System.Drawing.Point(80, 135);
			this.comboBoxButton1.Size = new System.Drawing.Size(136, 21);
			// 
			// labelButton1
			// 
			this.labelButton1.Location = new System.Drawing.Point(10, 135);
			this.labelButton1.Size = new System.Drawing.Size(60, 16);
			this.labelButton1.Text = "Button 1";
			// 
			// comboBoxButton2
			// 
			this.comboBoxButton2.Location = new System.Drawing.Point(80, 161);
			this.comboBoxButton2.Size = new System.Drawing.Size(136, 21);
			// 
			// labelButton2
			// 
			this.labelButton2.Location = new System.Drawing.Point(10, 161);
			this.labelButton2.Size = new System.Drawing.Size(60, 16);
			this.labelButton2.Text = "Button 2";
			// 
			// comboBoxButton3
			// 
			this.comboBoxButton3.Location = new System.Drawing.Point(80, 187);
			this.comboBoxButton3.Size = new System.Drawing.Size(136, 21);
			// 
			// labelButton3
			// 
			this.labelButton3.Location = new System.Drawing.Point(10, 187);
			this.labelButton3.Size = new System.Drawing.Size(60, 16);
			this.labelButton3.Text = "Button 3";
			// 
			// comboBoxButton4
			// 
			this.comboBoxButton4.Location = new System.Drawing.Point(80, 213);
			this.comboBoxButton4.Size = new System.Drawing.Size(136, 21);
			// 
			// labelButton4
			// 
			this.labelButton4.Location = new System.Drawing.Point(10, 213);
			this.labelButton4.Size = new System.Drawing.Size(60, 16);
			this.labelButton4.Text = "Button 4";
			// 
			// menuItemOk
			// 
			this.menuItemOk.Text = "   Ok   ";
			this.menuItemOk.Click += new System.EventHandler(this.menuItemOk_Click);
			// 
			// menuItemCancel
			// 
			this.menuItemCancel.Text = " Cancel";
			this.menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);
			// 
			// imageList1
			// 
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			// 
			// formOptions
			// 
			this.Controls.Add(this.tabControl1);
			this.Menu = this.mainMenu1;
			this.Text = "Options";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.formOptions_Closing);
			this.Load += new System.EventHandler(this.formOptions_Load);
		}



        /// <summary>
        /// Wydarzenie ma miejsce przy zamykaniu okna opcji
        /// następuje aktualizacja wartości w pamięci
        /// </summary>
        private void formOptions_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // IsCancel is true only after the Cancel handler ran; any other close, OK included,
            // saves the edits.
            if (!IsCancel)
            {
                //---------- Начало Сохранения параметров ---------//
                this.data.filepath = this.textBoxFolderPresentation.Text;
                this.data.IsStartSimultaneously = this.checkBoxStartPresentationSiml.Checked;
                this.data.IncludeViewers = this.checkBoxIncludeViewers.Checked;
                // The counts are compared before they are overwritten, so the warning appears only
                // on a real change. Example: data.Online is 2 and the spin box shows 3, so the
                // warning shows and then 3 is stored.
                if (data.Online != (int)numericUpDown1.Value || data.Offline != (int)numericUpDown2.Value)
                {
                    MessageBox.Show("Changes to tab counts will be applied only after restarting the application!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }
                // Both spin boxes have Maximum 3 and the default minimum, so the stored counts
                // stay within 0 to 3.
                this.data.Online = (int)this.numericUpDown1.Value;
                this.data.Offline = (int)this.numericUpDown2.Value;
                // The profile editor saves within the same non-cancelled path, so Cancel also
                // discards profile edits.
                tabPageProfile.ProfileEditor_Closing(sender, e);
                //--------- Сохранение раскладки  клавиатуры ----//
                if (this.comboBoxEnter.SelectedIndex != -1)
                {
                    // The cast relies on combo item i matching enum value i of
                    // OptionsData.Functions. That holds because every combo is filled from
                    // OptionsData.functionality in order. Reordering either one breaks the key
                    // mapping.
                    this.data.Enter =  (OptionsData.Functions)comboBoxEnter.SelectedIndex;
                }
                
                // SelectedIndex -1 means nothing is chosen, and the old binding is kept. The same
                // check guards each key below.
                if (this.comboBoxButtonUp.SelectedIndex != -1)
                {
                    this.data.Up =
                        (OptionsData.Functions)this.comboBoxButtonUp.SelectedIndex;
                }
                if (this.comboBoxButtonDown.SelectedIndex != -1)
                {
                    this.data.Down =
                        (OptionsData.Functions)this.comboBoxButtonDown.SelectedIndex;
                }
                if (this.comboBoxButtonRight.SelectedIndex != -1)
                {
                    this.data.Right =
                        (OptionsData.Functions)this.comboBoxButtonRight.SelectedIndex;
                }
                if (this.comboBoxButtonLeft.SelectedIndex != -1)
                {
                    this.data.Left =
                        (OptionsData.Functions)this.comboBoxButtonLeft.SelectedIndex;
                }
                if (this.comboBoxButton1.SelectedIndex != -1)
                {
                    this.data.Key1 =
                        (OptionsData.Functions)this.comboBoxButton1.SelectedIndex;
                }
                if (this.comboBoxButton2.SelectedIndex != -1)
                {
                    this.data.Key2 =
                        (OptionsData.Functions)this.comboBoxButton2.SelectedIndex;
                }
                if (this.comboBoxButton3.SelectedIndex != -1)
                {
                    this.data.Key3 =
                        (OptionsData.Functions)this.comboBoxButton3.SelectedIndex;
                }
                if (this.comboBoxButton4.SelectedIndex != -1)
                {
                    this.data.Key4 =
                        (OptionsData.Functions)this.comboBoxButton4.SelectedIndex;
                }
                //------Конец Обработки Раскладок клавиатуры--------//
            }
        }

        /// <summary>
        /// Appends without clearing, so each combo must be filled only once; Load calls this once
        /// per combo.
        /// </summary>
        private void LoadStringInCombo(string[] strings, ComboBox combo)
        {
            foreach (string s in strings)
            {
                combo.Items.Add(s);
            }
        }
		/// <summary>
		/// Fills every control from data, the reverse of formOptions_Closing.
		/// </summary>
		private void formOptions_Load(object sender, System.EventArgs e)
        {
            this.textBoxFolderPresentation.Text = data.filepath;
            this.checkBoxIncludeViewers.Checked = this.data.IncludeViewers;
            this.checkBoxStartPresentationSiml.Checked = this.data.IsStartSimultaneously;

            LoadStringInCombo(OptionsData.functionality,
                this.comboBoxEnter);
            // The index is set only after the combo is filled, since an index past the item count
            // is invalid. The enum-to-int cast mirrors the int-to-enum cast in Closing.
            this.comboBoxEnter.SelectedIndex = (int)this.data.Enter;

            LoadStringInCombo(OptionsData.functionality,
                this.comboBoxButtonUp);
            this.comboBoxButtonUp.SelectedIndex = (int)this.data.Up;

            LoadStringInCombo(OptionsData.functionality,
                this.comboBoxButtonDown);
            this.comboBoxButtonDown.SelectedIndex = (int)this.data.Down;

            LoadStringInCombo(OptionsData.functionality,
                this.comboBoxButtonRight);
            this.comboBoxButtonRight.SelectedIndex = (int)this.data.Right;

            LoadStringInCombo(OptionsData.functionality,
                this.comboBoxButtonLeft);
            this.comboBoxButtonLeft.SelectedIndex = (int)this.data.Left;

            LoadStringInCombo(OptionsData.functionality,
                this.comboBoxButton1);
            this.comboBoxButton1.SelectedIndex = (int)this.data.Key1;

            LoadStringInCombo(OptionsData.functionality,
                this.comboBoxButton2);
            this.comboBoxButton2.SelectedIndex = (int)this.data.Key2;

            LoadStringInCombo(OptionsData.functionality,
                this.comboBoxButton3);
            this.comboBoxButton3.SelectedIndex = (int)this.data.Key3;

            LoadStringInCombo(OptionsData.functionality,
                this.comboBoxButton4);
            this.comboBoxButton4.SelectedIndex = (int)this.data.Key4;
            // The stored counts must lie within the spin boxes' 0 to 3 range to be assigned here.
            this.numericUpDown1.Value= data.Online;
            this.numericUpDown2.Value = data.Offline;
            // The form is passed as sender with null event arguments.
            tabPageProfile.ProfileEditor_Load(this, null);
        }

 
        /// <summary>
        /// Close raises Closing with IsCancel still false, so the edits are saved.
        /// </summary>
        private void menuItemOk_Click(object sender, EventArgs e)
        {
                Close();
        }
        /// <summary>
        /// Set only by the Cancel handler and never reset, so once Cancel is chosen this form
        /// instance does not save.
        /// </summary>
        private bool IsCancel = false;
        private void menuItemCancel_Click(object sender, EventArgs e)
        {
            // Must be set before Close, because Close raises Closing, which reads this flag.
            this.IsCancel = true;
            Close();
        }
        
	}
}
