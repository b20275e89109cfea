/*
 * Runs the title screen. Entering sets the scene transition style and time, clears the scene
 * history and anchors the bottom banner. Play records the first play, reports the achievement and
 * unlocks the first package and its first level if they are locked. It then goes straight to
 * PlayScene when that level is not yet cleared, or to LevelScene otherwise.
 */
using UnityEngine;
using Data;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class MainSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	[SerializeField]
	private Camera cam;
	[SerializeField]
	private GameObject curtain;

	public GameObject bottom;
	
	public void DoDataExchange()
	{
	}
	
	public void OnEnterScene(object param)
	{
		Scene.TransitionName = "Custom";
		Scene.SceneChangeTime = 0.6f;
		Scene.ClearHistory ();
		BunnyBannerAnchor.SetBottomPosition (bottom);
	}
	
	public void OnLeaveScene()
	{
	}
	
	private void OnClickPlay()
	{
			if (!DataContainer<Data.Root>.Data.userdata.record.isFirstPlay) {
			DataContainer<Data.Root>.Data.userdata.record.isFirstPlay = true;
			DataContainer<Data.Root>.Data.userdata.SaveContext ();
		}

		// Achievement.	
		AchievementReporter.FirstPlay ();

		SoundManager.Instance.Play("common_button", Director.Instance.volumeRate);	
		
		// 첫패키지 첫 레벨이 잠겨있을시 해금
		if(DataContainer<Data.Root>.Data.packages[0].record.locked)
		{
			DataContainer<Data.Root>.Data.packages[0].record.locked = false;
			DataContainer<Data.Root>.Data.packages[0].SaveContext();
			
			DataContainer<Data.Root>.Data.packages[0].levels[0].record.locked = false;
			DataContainer<Data.Root>.Data.packages[0].levels[0].SaveContext();
		}
		
		// Both false means LevelScene places the bunny at the last unlocked level without walking
		// it or opening a ready popup.
		object [] arr = new object[]{false, false};
		
		if(DataContainer<Data.Root>.Data.tutorialdata.record.isFirstPlay)
		{
			DataContainer<Data.Root>.Data.tutorialdata.record.isFirstPlay = false;
			DataContainer<Data.Root>.Data.tutorialdata.SaveContext();
		}
		
		if(DataContainer<Data.Root>.Data.packages[0].levels[0].record.isClear == false)
		{
			DataContainer<Data.Root>.Data.currentPackage = DataContainer<Data.Root>.Data.packages[0];
			DataContainer<Data.Root>.Data.currentLevel = DataContainer<Data.Root>.Data.packages[0].levels[0];
			Scene.ChangeTo("PlayScene", false);
		}
		else
		{
			Scene.ChangeTo("LevelScene", arr);
		}			
	}
	
	private void OnOpenLevel()
	{
	}
	
	private void OnGetCoin()
	{
	}
	
	private void OnClickEdit()
	{
	}
	
	private void OnClickStore()
	{
		Scene.QueuePopup("StorePopup");
	}
	
	private void OnClickMenu()
	{	
		SoundManager.Instance.Play("common_button", Director.Instance.volumeRate);
		Scene.QueuePopup("MenuPopup", "MainScene");
	}
	
	void OnEscape()
	{
		// Back asks to exit, and the app quits only if the popup returns true.
		Scene.QueuePopup("ExitPopup", null, (isOk) => {
			if((bool)isOk)
			{
				PriveLio.NativeInterface.ApplicationQuit();
			}
		});
	}
}
