// Stand-in for Microsoft.WindowsCE.Forms, the handheld's on-screen keyboard, which a desktop does
// not have: the forms only construct an InputPanel.
namespace Microsoft.WindowsCE.Forms
{
	public class InputPanel
	{
	}
}
