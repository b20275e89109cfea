/// <summary>
/// A layer shown beside the scene with Scene.ShowOverlay (the member names keep their spelling).
/// </summary>
public interface IUIOverlay
{
	void OnEnterUIOveray(object param);
	void OnLeaveUIOveray();
}
