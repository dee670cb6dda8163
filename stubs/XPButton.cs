// Stand-in for the XPButton library, which no package registry serves: a plain Button that takes
// the properties the forms set.
using System.Drawing;

namespace XPButton.emunType
{
	public enum BtnShape { Rectangle }
	public enum XPStyle { Default, Silver }
}

namespace XPButton
{
	public class XPButton : System.Windows.Forms.Button
	{
		public Point AdjustImageLocation;
		public emunType.BtnShape BtnShape;
		public emunType.XPStyle BtnStyle;
	}
}
