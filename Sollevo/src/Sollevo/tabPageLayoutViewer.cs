/*
 * A tab page that lists presentations stored on the local device, starts the selected one through
 * the parent's control object, and offers a context menu to delete one. The list is bound to the
 * parent's optionData.arrPresentations. Deleting removes the folder under optionData.filepath,
 * drops the name from that shared list and asks each tab in parent.tabs to rebind. The page's
 * index serves as its ServerID and is passed to the load and start calls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using AdvancedControls;
namespace Sollevo{
	internal class tabPageLayoutViewer : baseTabPage , ITabPage
	{
		private mainUI parent=null;
		private int index=0;
		private string dir="";
		private PictureBox pictureBox1;
		private System.Windows.Forms.ListBox listBoxAvailablePresentations;
		private AdvancedControls.AdvancedButton buttonStartPresentation1;
		public bool IsOnline=false;
		private ArrayList arrLabels=new ArrayList();
		private ContextMenu contextMenu=new ContextMenu();
		private MenuItem menuItemDeletePresentation=new MenuItem();
		/// <summary>
		/// InitializeComponent must run before the load step and the handler wiring, because both
		/// use the controls it creates.
		/// </summary>
		public tabPageLayoutViewer(mainUI parent,int index,string presentation_dir,bool IsOnline)
		{
			dir=presentation_dir;
			this.parent=parent;
			this.index=index;
			this.IsOnline=IsOnline;
			InitializeComponent();
			IsViewer=true;
			arrLabels.Add(new InvisibleLabel("Presentations on local device",Color.Black,new Point(8,17)));
			// Binds a copy of the shared list, so later edits to that list show only after
			// RefreshPresentationList rebinds.
			tabPageLayout_Load(null,null);
			this.pictureBox1.Paint+=new PaintEventHandler(pictureBox1_Paint);
			menuItemDeletePresentation.Text="Delete selected presentation";
			menuItemDeletePresentation.Click+=new EventHandler(menuItemDeletePresentation_Click);
			contextMenu.MenuItems.Add(menuItemDeletePresentation);
			this.listBoxAvailablePresentations.ContextMenu=contextMenu;
		}
		#region Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources=new System.Resources.ResourceManager(typeof(tabPageLayoutViewer));
			this.pictureBox1=new System.Windows.Forms.PictureBox();
			this.buttonStartPresentation1=new AdvancedControls.AdvancedButton();
			this.listBoxAvailablePresentations=new System.Windows.Forms.ListBox();

			this.pictureBox1.Image=((System.Drawing.Bitmap)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Size=new System.Drawing.Size(240, 272);

			this.buttonStartPresentation1.Align=AdvancedControls.ButtonAlign.User;
			this.buttonStartPresentation1.BackDownColor=System.Drawing.Color.Black;
			this.buttonStartPresentation1.ButtonShape=AdvancedControls.ButtonShape.Rectangle;
			this.buttonStartPresentation1.DrawGradient=false;
			this.buttonStartPresentation1.Font=new System.Drawing.Font("Arial", 9.25F, System.Drawing.FontStyle.Bold);
			this.buttonStartPresentation1.ForeColor=System.Drawing.Color.PaleTurquoise;
			this.buttonStartPresentation1.ForeDownColor=System.Drawing.Color.Gray;
			this.buttonStartPresentation1.GradientDirection=AdvancedControls.Direction.Vertical;
			this.buttonStartPresentation1.Icon=null;
			this.buttonStartPresentation1.IconMargin=3;
			this.buttonStartPresentation1.IconShift=true;
			this.buttonStartPresentation1.IconTextSpace=3;
			this.buttonStartPresentation1.ImageDown=null;
			this.buttonStartPresentation1.ImageUp=((System.Drawing.Bitmap)(resources.GetObject("buttonStartPresentation1.ImageUp")));
			this.buttonStartPresentation1.Location=new System.Drawing.Point(50, 200);
			this.buttonStartPresentation1.Name="buttonStartPresentation1";
			this.buttonStartPresentation1.Size=new System.Drawing.Size(136, 32);
			this.buttonStartPresentation1.Text="Start Presentation";
			this.buttonStartPresentation1.TextShift=true;
			this.buttonStartPresentation1.TransparentIcon=true;
			this.buttonStartPresentation1.TransparentImage=true;
			this.buttonStartPresentation1.Click+=new EventHandler(buttonStartPresentation1_Click);
			
			this.listBoxAvailablePresentations.Location=new System.Drawing.Point(8, 32);
			this.listBoxAvailablePresentations.Size=new System.Drawing.Size(224, 158);
			this.Controls.Add(this.buttonStartPresentation1);
			this.Controls.Add(this.listBoxAvailablePresentations);
			this.Controls.Add(this.pictureBox1);
		}
		#endregion
		public void PresentationList(Sollevo.PresentationMsg msg)
		{
			this.listBoxAvailablePresentations.DataSource=msg.presentationList;
			// Only a non-empty list gets its first item preselected.
			if(msg.presentationList!=null && msg.presentationList.Length>0)
			{
				this.listBoxAvailablePresentations.SelectedIndex=0;
			}
		}
		public void PresentationReady(string presentation)
		{
		}
		public void StopPresentation()
		{
			buttonStartPresentation1.Enabled=true;
		}
		public void MissingFiles(string msg)
		{
			MessageBox.Show(msg, "Missing files", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
		}
		public void Disconnected(Connection msg)
		{
		}
		public void Connected(Connection msg)
		{
		}
		public int ServerID
		{
			get
			{
				return index;
			}
			set
			{
				index=value;
			}
		}
		public void RefreshPresentationList()
		{
			// Clearing DataSource first makes the ListBox re-read the shared list, even though the
			// same object is assigned back.
			this.listBoxAvailablePresentations.DataSource=null;
			this.listBoxAvailablePresentations.DataSource=parent.optionData.arrPresentations;
			if(parent.optionData.arrPresentations.Count>0)
			{
				this.listBoxAvailablePresentations.SelectedIndex=0;
			}
		}
		private void tabPageLayout_Load(object sender, System.EventArgs e)
		{

			this.listBoxAvailablePresentations.DataSource=parent.optionData.arrPresentations.Clone();
		}
		private void buttonStartPresentation1_Click(object sender, System.EventArgs e)
		{
			// With no selection, no load or start request is sent.
			if(this.listBoxAvailablePresentations.SelectedIndex>=0)
			{
				string presentation=this.listBoxAvailablePresentations.SelectedItem.ToString();
				// Load is requested before start, both for this page's index.
				parent.control.LoadPresentation(index,presentation,true);
				parent.control.StartPresentation(index,true,false);
			}
		}
		private void pictureBox1_Paint(object sender,PaintEventArgs e)
		{
			// Labels are painted as text rather than added as controls, so they appear over the
			// background image.
			foreach(InvisibleLabel label in arrLabels)
			{
				e.Graphics.DrawString(label.Text,label.font,label.brush,label.location.X,label.location.Y);
			}
		}	 
		public string SelectedPresentation
		{
			get
			{
				// The cast assumes the items are strings and yields null when nothing is selected.
				return (string)this.listBoxAvailablePresentations.SelectedItem;
			}
		}
		private void menuItemDeletePresentation_Click(object sender, System.EventArgs e)
		{
			if(this.listBoxAvailablePresentations.SelectedIndex>-1)
			{
				this.DeletePresentation(this.listBoxAvailablePresentations.Items[this.listBoxAvailablePresentations.SelectedIndex].ToString());
			}
		}
		private void DeletePresentation(string presentation)
		{
			try
			{
				// For example, filepath C:\Data and presentation Demo give C:\Data\Demo.
				string path=parent.optionData.filepath+@"\"+presentation;
				// If the folder is absent, neither the disk nor the list changes.
				if(System.IO.Directory.Exists(path))
				{
					System.IO.DirectoryInfo dir=new System.IO.DirectoryInfo(path);
					// Recursive delete removes the folder together with all its contents.
					dir.Delete(true);
					int cnt=0;
					bool find=false;
					// Finds the position of the first matching name; cnt is that index only when
					// find is set.
					foreach(string s in parent.optionData.arrPresentations)
					{
						if(s==presentation)
						{
							find=true;
							break;
						}
						cnt++;
					}
					if(find)
					{
						parent.optionData.arrPresentations.RemoveAt(cnt);
						// Every tab rebinds, so all views drop the deleted name.
						foreach(TabControl.ColorTabPage t in parent.tabs)
						{
							ITabPage ta=(ITabPage)t;
							if(ta!=null)
							{
								ta.RefreshPresentationList();
							}
						}
					}
				}
			}
			catch(System.Exception ex)
			{
				// Any failure in the delete or the refresh is shown to the user instead of
				// propagating.
				MessageBox.Show(ex.Message);
			}
		}
	}
}
