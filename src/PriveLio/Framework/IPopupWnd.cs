/// <summary>
/// A popup opened with Scene.QueuePopup or Scene.ShowPopup.
/// </summary>
public interface IPopupWnd
{
	void OnEnterPopup(object param);
	void OnLeavePopup();
}
