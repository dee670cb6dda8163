/*
 * Option enums that the advanced button uses for its content alignment and gradient direction.
 */
namespace AdvancedControls
{
	public enum ButtonAlign
	{
		User = 0,
		Left = 1,
		Center = 2,
		Right = 3
	}

	public enum Direction
	{
		Vertical = 0,
		Horizontal = 1
	}
}
