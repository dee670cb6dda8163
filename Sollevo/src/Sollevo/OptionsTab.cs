/*
 * Names the three option tabs by their zero-based positions.
 */
namespace Sollevo
{
	internal enum OptionsTab
	{
		Presentation = 0,
		Keys = 1,
		Profile_Editor = 2
	}
}
