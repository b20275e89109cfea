// None, Idle and Stay are one state: PuzzleCtrl sets Stay after a turn, takes input only in None,
// and PlaySceneHandler gates on Idle. Fly holds while the shot bubble travels.
public enum ShooterState
{
	None = 0,
	Idle = None,
	Stay = None,
	Move,
	Park,
	Fly
}
