/*
 * Options for where color tabs sit and when the tab selector shows.
 */
namespace TabControl
{
	public enum ColorTabPosition
	{
		Top = 0,
		Bottom = 1
	}

	public enum ShowTabSelector
	{
		Always = 0,
		Automatic = 1,
		Never = 2
	}
}
