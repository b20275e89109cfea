/// <summary>
/// Every screen and widget handler. The framework calls DoDataExchange when a scene is entered or
/// a popup opens, after OnEnterScene / OnEnterPopup.
/// </summary>
public interface IHandlerBase
{
	void DoDataExchange();
}
