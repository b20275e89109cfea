/// <summary>
/// Two states: None (0) is the default, and Change is the only other.
/// </summary>
public enum BallChangeState
{
	None = 0,
	Change
}
