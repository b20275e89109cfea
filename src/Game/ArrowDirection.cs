/// <summary>
/// Five directions plus None, which is the default value (0).
/// </summary>
public enum ArrowDirection
{
	None,
	Up,
	Down,
	Left,
	RightUp,
	RightDown
}
