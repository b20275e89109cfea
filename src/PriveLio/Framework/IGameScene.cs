/// <summary>
/// A scene opened with Scene.ChangeTo.
/// </summary>
public interface IGameScene
{
	void OnEnterScene(object param);
	void OnLeaveScene();
}
