/*
 * A tab page base that carries two public flags, connected and IsViewer.
 */
using System.Windows.Forms;


namespace Sollevo
{
	public class baseTabPage : TabControl.ColorTabPage
	{
        public bool connected;
        public bool IsViewer = false;
        public baseTabPage()
		{
	
		}
	}
}
