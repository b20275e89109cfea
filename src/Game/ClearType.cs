// ClearPopup closes with Next and PlaySceneHandler tests MapMove: one value under two names.
public enum ClearType : int
{
	Next = 0,
	MapMove = Next,
	Close,
	Replay
}
