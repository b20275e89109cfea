/*
 * Drives the level-select map. On Awake it builds one LevelHandler per level of each package,
 * placed along that package's spline under the matching theme object. Each scene entry reads two
 * flags, resets the gate animation and runs UpdateLevel. UpdateLevel places the bunny, refreshes
 * every level, plays pending reward animations and then queues a chain of popups. Each branch of
 * that chain ends in SetCharacter, which scrolls the view and, when asked, walks the bunny to the
 * next level and may open that level's ready popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Data;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class LevelSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{

	[SerializeField]
	private Camera cam;
	[SerializeField]
	private GameObject curtain;
	
	public GameObject levelCurtain;
	
	/// <summary>
	/// Kept in package-then-level order. GetBunnyPosition, MoveCharacter and LevelClear scan it
	/// from the start and stop at the first entry that fails their test, so this order is the
	/// progression order.
	/// </summary>
	private List<LevelHandler> levels = new List<LevelHandler>();
	
	public GameObject[] theme;
	public BezierSpline[] spline;
	
	public GameObject bunny;
	
	public ArriveAnimation arriveAnimation;
	
	/// <summary>
	/// Taken from the scene parameter. When true, the bunny starts at the last cleared level and
	/// SetCharacter animates it to the next level.
	/// </summary>
	private bool isMoveToCharacter;
	/// <summary>
	/// When true, the level the bunny walks to gets its ready popup once the arrival animation
	/// ends.
	/// </summary>
	private bool isReadyPopup;
	
	/// <summary>
	/// Level number of the last level GetBunnyPosition accepted. ScrollMoveToCharacter uses it to
	/// keep the first few levels at the top of the scroll.
	/// </summary>
	private int lastLevelNum;

	
	public tk2dUIScrollableArea scroll;
	public tk2dUIScrollableArea scroll2;

	void Awake()
	{
		InitLevels();
	}
	
	/// <summary>
	/// Destroys the old widgets before clearing the list so a rebuild leaves no stray objects.
	/// GenerateLevel indexes packages, spline and theme with the same index, so all three must have
	/// at least theme.Length entries.
	/// </summary>
	private void InitLevels()
	{
		for(int i = 0; i < levels.Count; i++)
		{
			Destroy(levels[i].gameObject);
		}
		levels.Clear();
		
		for(int i = 0; i < theme.Length; i++)
		{
			GenerateLevel(i);
		}
	}
	
	public void DoDataExchange()
	{
	}

	/// <summary>
	/// Only the first SetCharacter call on this instance scrolls to the bunny unconditionally.
	/// </summary>
	private bool isFirstSession = true;
	
	public void OnEnterScene(object param)
	{
		// The parameter must be an object array holding two bools: move-to-character and
		// open-ready-popup. Any other shape throws on these casts.
		object [] arr = (object [])param;
		isMoveToCharacter = (bool)arr[0];
		isReadyPopup = (bool)arr[1];

		levelCurtain.SetActive(false);
		
		arriveAnimation.Init();
		
		StartCoroutine(UpdateLevel());

		Scene.ShowOverlay("SettingOverlay", "LevelScene");
	}
	
	public void OnLeaveScene()
	{
		levelCurtain.SetActive(false);
		Scene.CloseOverlay("SettingOverlay");
	}
	
	/// <summary>
	/// Mirrors the main scroll position onto the second area so both move together.
	/// </summary>
	private void OnScroll()
	{
		scroll2.Value = scroll.Value;
	}
	
	/// <summary>
	/// Returns the position of the last level in the unbroken run from the start that is cleared
	/// (move mode) or unlocked (otherwise), shifted by -10 on z. For example, if levels 0 and 1
	/// pass and level 2 fails, the result is level 1's position. If level 0 fails, the result is
	/// Vector3.zero and lastLevelNum is left unchanged.
	/// </summary>
	private Vector3 GetBunnyPosition(bool isMoveToCharacter)
	{
		Vector3 pos = Vector3.zero;
		for(int i = 0; i < levels.Count; i++)
		{
			if(isMoveToCharacter)
			{
				if(levels[i].level.record.isClear)
				{
					pos = levels[i].transform.position + Vector3.back * 10f;
					lastLevelNum = levels[i].level.levelNumber;
				}
				else
				{
					break;
				}
			}
			else
			{
				if(levels[i].level.record.locked == false)
				{
					pos = levels[i].transform.position + Vector3.back * 10f;
					lastLevelNum = levels[i].level.levelNumber;
				}
				else
				{
					break;
				}
			}
		}
		
		return pos;
	}
	
	private void GenerateLevel (int index)
	{
		int levelCount = DataContainer<Data.Root>.Data.packages [index].levels.Length;
		// Spaces levels evenly by normalized spline distance. With 5 levels, dist is 0.25 and the
		// points fall at 0, 0.25, 0.5, 0.75 and 1.
		float dist = 1f / (levelCount - 1);

		for (int i = 0; i < levelCount; i++) 
		{
			Vector3 pos = spline [index].GetPointByDistance (i * dist);
			
			LevelHandler level = Widget.Create<LevelHandler>();
			level.transform.parent = theme[index].transform;
			level.transform.position = pos + Vector3.back * 3f;
			level.transform.localScale = Vector3.one;
			
			level.SetData (index, DataContainer<Data.Root>.Data.packages[index], DataContainer<Data.Root>.Data.packages[index].levels [i]);
			
			levels.Add (level);
			// The name uses the running count across all packages, so names keep counting from one
			// package to the next.
			level.name = "Level" + levels.Count;
			// Stored so MoveCharacter can sample the spline between two neighbouring levels.
			level.splinePos = dist * i;
		}	 
	}
	
	IEnumerator UpdateLevel()
	{
		List<LevelHandler> rewardLevels = new List<LevelHandler>();
		bunny.transform.position = GetBunnyPosition(isMoveToCharacter);
		
		for(int i = 0; i < levels.Count; i++)
		{
			// Reapplies each widget's own data so its display reflects records that changed since
			// the last visit.
			levels[i].SetData(levels[i].themeIndex, levels[i].package, levels[i].level);
			
			if(levels[i].level.isRewardAnimation)
			{
				rewardLevels.Add(levels[i]);
			}
		}

		if(rewardLevels.Count > 0)
		{
			// While the curtain is active, OnEscape ignores the back key.
			levelCurtain.gameObject.SetActive(true);
		}
		
		for(int i = 0; i < rewardLevels.Count; i++)
		{
			// Waits for each treasure animation in turn, then clears the flag so that level's
			// reward does not replay on the next entry.
			yield return StartCoroutine(rewardLevels[i].coTresureAnimation(rewardLevels[i].level.boardCondition.rewardCoin));
			rewardLevels[i].level.isRewardAnimation = false;


		}

		// Only one branch runs. The daily popup has priority, then the daily reward, then the
		// reward popup for the first rewarded level.
		if (BunnyPopAlarm.GetValidDailyDate () >= 0) {
			
			levelCurtain.gameObject.SetActive (false);

			// Daily 다음에 보여줄 팝업이 없다.
			Scene.QueuePopup("DailyPopup", null, (result) => {
				
				SetCharacter();
			});
		} else if (BunnyPopAlarm.IsExpiredSevenDaysDailyReward () && BunnyPopAlarm.IsDailyRewardChance ()){
			
			levelCurtain.gameObject.SetActive (false);

			Scene.QueuePopup("DailyRewardPopup", null, (result) => {
				
				SetCharacter();
			});
		} else {

			if (rewardLevels.Count > 0) {
				
				levelCurtain.gameObject.SetActive (false);
				
				// Reward Popup 다음에 보여줘야지만 하는 팝업
				Scene.QueuePopup ("RewardPopup", new object[] { rewardLevels [0].level.boardCondition.rewardCoin, rewardLevels [0].level.levelNumber == 4 }, (close) => {
			
					OnCloseRewardPopup(rewardLevels);
				});
			} else {

				// Reward Popup 다음에 보여줘야지만 하는 팝업이 없다.
				SetCharacter();
			}			
		}
	}
	
	private void OnCloseRewardPopup(List<LevelHandler> rewardLevels)
	{
		// The review chain is offered only when the rewarded level number is above 10, the
		// Director's shown flag is not yet set, Director allows it and neither review flag in the
		// tutorial record is set. The shown flag is set at once, so this happens at most once
		// while that flag stays true.
		if (rewardLevels[0].level.levelNumber > 10 && !Director.isShowReviewPopup && Director.IsValidReviewPopup() &&
			!DataContainer<Data.Root>.Data.tutorialdata.record.isOpendReview && !DataContainer<Data.Root>.Data.tutorialdata.record.isOpendReviewMail) {
			
			Director.isShowReviewPopup = true;
			
			Scene.QueuePopup("HavingFunPopup", null, (message) => {
  				OnCloseHavingFunPopup((string)message);
			});
		} else {
			SetCharacter();
		}
	}
	
	/// <summary>
	/// "Rate" and "FeedBack" each open their popup, and a true result adds a completion popup.
	/// Every route ends in SetCharacter.
	/// </summary>
	private void OnCloseHavingFunPopup(string message)
	{
		if(message.Equals("Rate"))
		{
			Scene.QueuePopup("RatePopup", null, (message2) => {
				
				if((bool)message2){
					Scene.QueuePopup("HavingFunCompletePopup", null, (close2) => {
						
						SetCharacter();
					});
				}else{
					SetCharacter();
				}

			});
		}
		else if (message.Equals("FeedBack")) { 
			
			Scene.QueuePopup("FeedBackPopup", null, (message2) => {
				if((bool)message2){
					

					Scene.QueuePopup("HavingFunCompletePopup", null, (close2) => {						
						SetCharacter();
					});
				}else{
					SetCharacter();
				}
			});
		}
		else 
		{
			SetCharacter();
		}
	}
	
	/// <summary>
	/// The first call always scrolls to the bunny. When move mode is on, it scrolls and then
	/// animates the bunny to the next level.
	/// </summary>
	private void SetCharacter()
	{
		// Scroll Move
		if(isFirstSession)
		{
			ScrollMoveToCharacter();
			isFirstSession = false;
		}
		
		if(isMoveToCharacter)
		{
			ScrollMoveToCharacter();
			MoveCharacter();
		}		
	}
	
	/// <summary>
	/// Sets the shared current package and level, the same fields MainSceneHandler sets before
	/// changing to PlayScene.
	/// </summary>
	public void OnClickLevel(Data.Package clickpackage, Data.Level clicklevel)
	{
		DataContainer<Data.Root>.Data.currentPackage = clickpackage;
		DataContainer<Data.Root>.Data.currentLevel = clicklevel;
		ReadyPopup(clicklevel);
	}
	
	/// <summary>
	/// Turns on both flags and reruns UpdateLevel, so the bunny walks to the newly reachable level
	/// and its ready popup opens.
	/// </summary>
	public void OnEpisodeUnlock()
	{
		isReadyPopup = true;
		isMoveToCharacter = true;
		StartCoroutine(UpdateLevel());
	}
	
	private void ReadyPopup(Data.Level currentLevel)
	{
		Scene.QueuePopup("ReadyPopup", currentLevel , (isOk) => {
			// The popup result can be null, and only a true result changes the scene.
			if(isOk != null  && (bool)isOk)
			{
				Scene.ChangeTo("PlayScene", false);
			}
		});
	}
	
	
	private void MoveCharacter()
	{
		// clearIndex ends at the last level of the leading cleared run, and the target is the
		// entry after it.
		int clearIndex = 0;
		for(int i = 0; i < levels.Count; i++)
		{
			if(levels[i].level.record.isClear)
			{
				clearIndex = i;
			}
			else
			{
				break;
			}
		}
		
		if(levels.Count <= clearIndex + 1)
		{
			return;
		}
		
		if(levels[clearIndex+1].package.record.locked)
		{
			return;
		}



		// Scrolling is disabled and the curtain raised for the walk. Both are restored in the
		// arrival callback.
		scroll.enabled = false;
		
		levelCurtain.SetActive(true);

		// Within one theme, the bunny follows the spline. Across themes, it tweens in a straight
		// line.
		if(levels[clearIndex].themeIndex == levels[clearIndex+1].themeIndex)
		{
			float start = levels[clearIndex].splinePos;
			float end = levels[clearIndex + 1].splinePos;

			// 21 samples give 20 segments. With start 0.25 and end 0.5, dist is 0.0125, so the
			// samples run 0.25, 0.2625, and so on up to 0.5.
			Vector3 [] path = new Vector3[21];
			float dist = (end - start) / 20f;
			for(int i = 0; i <= 20; i++)
			{
				path[i] = spline[levels[clearIndex + 1].themeIndex].GetPointByDistance(start + i * dist) + Vector3.back * 10f;
			}

			Sequence seq = new Sequence();
			TweenParms tw = new TweenParms().Prop("position", new PlugVector3Path (path, PathType.Curved))
				.Ease (EaseType.Linear)
				.OnComplete(() => {
					arriveAnimation.StartAnimation(()=>{
						levelCurtain.SetActive(false);
						
						if(isReadyPopup)
						{
							OnClickLevel(levels[clearIndex + 1].package, levels[clearIndex + 1].level);
							
						}
						
						scroll.enabled = true;
					});
			});

			seq.Insert(0f, HOTween.To(bunny.transform, 1f, tw));
			
			seq.Play();
		}
		else
		{
			Sequence seq = new Sequence();
			TweenParms tw = new TweenParms().Prop("position", levels[clearIndex + 1].transform.position + Vector3.back * 10f)
				.Ease (EaseType.Linear)
				.OnComplete(() => {
				arriveAnimation.StartAnimation(()=>{
					levelCurtain.SetActive(false);
					
					if(isReadyPopup)
					{
						OnClickLevel(levels[clearIndex + 1].package, levels[clearIndex + 1].level);
					}
					
					scroll.enabled = true;
				});
			});
			
			seq.Insert(0f, HOTween.To(bunny.transform, 1f, tw));
			
			seq.Play();
		}
	}
	
	private void ScrollMoveToCharacter()
	{
		// Level numbers 0 to 4 keep the view at the top. Otherwise the value is |local y − 7|
		// divided by the scrollable length. For example, y 27, content 100 and visible 40 give
		// 20/60 ≈ 0.33.
		if(lastLevelNum >= 0 && lastLevelNum < 5)
		{
			scroll.Value = 0f;
		}
		else
		{
			float y = Mathf.Abs(bunny.transform.localPosition.y - 7f);
			scroll.Value = y / (scroll.ContentLength - scroll.VisibleAreaLength);
		}
	}
	
	/// <summary>
	/// Marks the next reachable level as cleared with one star and zero score, then saves it. It
	/// also sets the reward as gained if the level has coins.
	/// </summary>
	private void LevelClear()
	{
		// 클리어 처리
		// 다음 레벨 진입 및 패키지 클리어 조건달성시 패키지 조금 처리
		// 다음 레벨이 다음 패키지이고 해금이 되었을 시 처리
		// 다음 레벨이 다음 패키지인데 해금이 안되어 있으면 아무 처리도 안함
		
		int clearIndex = 0;
		
		for(int i = 0; i < levels.Count; i++)
		{
			if(levels[i].level.record.isClear)
			{
				clearIndex = i;
			}
			else
			{
				break;
			}
		}
		
		if(levels.Count <= clearIndex + 1)
		{
			return;
		}
		
		if(levels[clearIndex+1].package.record.locked)
		{
			return;
		}
		
		levels[clearIndex+1].level.record.isClear = true;
		levels[clearIndex+1].level.record.starCount = 1;
		levels[clearIndex+1].level.record.bestScore = 0;
		if(levels[clearIndex+1].level.boardCondition.rewardCoin > 0)
		{
			levels[clearIndex+1].level.record.isGainReward = true;
		}
		levels[clearIndex+1].level.SaveContext();
		// Here num is zero-based, so this detects the package's last level. For example, with 10
		// levels, num 9 gives 10 ≥ 10.
		if(levels[clearIndex+1].level.num + 1 >= levels[clearIndex+1].package.levels.Length && levels[clearIndex+1].package.record.isClear == false)
		{
			// 패키지 보상 처리
			levels[clearIndex+1].package.record.isClear = true;
			levels[clearIndex+1].package.SaveContext();
		}
		
		if(levels.Count > clearIndex+2)
		{
			if(levels[clearIndex+1].package == levels[clearIndex+2].package)
			{
				// 패키지가 같으면 바로 해금
				levels[clearIndex+2].level.record.locked = false;
				levels[clearIndex+2].level.SaveContext();
			}
			else
			{
				if(levels[clearIndex+2].package.unLockStarCount <= DataContainer<Data.Root>.Data.StarCount())
				{
					// 패키지가 다르고 스타카운트 해금 조건 만족
					levels[clearIndex+2].package.record.locked = false;
					levels[clearIndex+2].package.SaveContext();
					levels[clearIndex+2].level.record.locked = false;
					levels[clearIndex+2].level.SaveContext();
				}
			}
		}
		
		// Re-entering with both flags false rebuilds the view with the bunny at the last unlocked
		// level and with no walk or popup.
		OnLeaveScene();
		OnEnterScene(new object[]{false, false});
	}
	
	/// <summary>
	/// Raises only the first cleared level that lacks three stars, then reloads the view.
	/// </summary>
	private void StarChange()
	{
		for(int i = 0; i < levels.Count; i++)
		{
			if(levels[i].level.record.isClear && levels[i].level.record.starCount != 3)
			{
				levels[i].level.record.starCount = 3;
				levels[i].level.SaveContext();
				break;
			}
		}
		
		OnLeaveScene();
		OnEnterScene(new object[]{false, false});
	}
	
	void OnEscape()
	{
		if(levelCurtain.activeSelf)
			return;
		
		Scene.ChangeTo("MainScene", null);
	}
}
