/*
 * Shows the level-clear result popup. OnEnterPopup takes the level and score, hides every star and
 * mascot object, and picks the background, ribbon, title colors and mission line from the level's
 * clear condition. It then starts StarAnimation. That coroutine reveals one star per earned star
 * with tweens, particles and sounds, shows the BEST badge when the score reaches the level's
 * recorded best, and then requests an interstitial ad. The three buttons and the escape key close
 * the popup with a ClearType that tells the caller what to do next.
 */
using UnityEngine;
using System.Collections;
using System;
using PriveLio.View;
using PriveLio;
using PriveLio.Diagnostics;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class ClearPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField]
	Camera cam;
	[SerializeField]
	GameObject curtain;     // GameObject Cover

	public TMPro.TextMeshPro missionText;

	/// <summary>
	/// stars, starBubbles, whiteStars1, whiteStars2 and particle are indexed in parallel, so each
	/// must have at least as many entries as stars and at least as many as the highest star count a
	/// result can carry.
	/// </summary>
	public tk2dSprite[] stars;             		// 별 이미지
	public tk2dSprite[] starBubbles;       		// 별 angled_circle 이미지
	public tk2dSprite[] whiteStars1;            // 별 흰색 이펙트
	public tk2dSprite[] whiteStars2;            // 별 흰색 이펙트
	public ParticleSystem[] particle;      		// 별 particle System
	public TMPro.TextMeshPro score;               // score
	public GameObject bestRoot;                 // "BEST!"후광 회전효과를 위한 Root GameObject
	public tk2dSprite best;                		// "BEST!"
	public GameObject wolf;                     // wolf animation
	public GameObject baby;                     // baby animation
	public GameObject carrots;                  // 당근 animation
	public tk2dSlicedSprite bg;                 // bg_popup_normal/boss-out
	public tk2dSprite bg_in;                    // bg_cha-date/wolf
	public tk2dSprite ribbon;                   // bg_title-normal/boss
	public TMPro.TextMeshPro levelNumber;          // "Level (참가한 스테이지 숫자)"

	public static string closeMessage = null;
	
	/// <summary>
	/// Both are set in OnEnterPopup and read later by StarAnimation, so the coroutine must only
	/// start after they are assigned.
	/// </summary>
	Data.Level level;
	ScoreInfo scoreInfo;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup ( object param )
	{
		// 클리어 팝업 나타나는 사운드 재생
		SingletonMonoBehaviour<SoundManager>.Instance.Play("popup_in", SingletonMonoBehaviour<Director>.Instance.volumeRate);

		// param must be an object[] holding the Data.Level at index 0 and the ScoreInfo at index
		// 1, or the casts throw. The level number is shown one-based, so 0 becomes "Level 1". A
		// zero score is written explicitly because the "#,###" format turns 0 into an empty
		// string, while 12345 becomes "12,345".
		var paramAry = (object[])param;
		level = (Data.Level)paramAry[0];
		scoreInfo = (ScoreInfo)paramAry[1];
		
		// 타이틀 세팅
		levelNumber.text = "Level " + (level.levelNumber + 1).ToString();

		// 스코어 표시
		score.text = scoreInfo.score == 0 ? "0" : scoreInfo.score.ToString("#,###");

		// 베스트 bubble 비활성화
		best.gameObject.SetActive(false);

		// 별들 비활성화
		for (int i = 0 ; i < stars.Length ; i++)
		{
			// Every star layer is hidden first so stars from an earlier showing don't stay
			// visible; StarAnimation re-enables only the earned ones.
			stars[i].gameObject.SetActive(false);
			starBubbles[i].gameObject.SetActive(false);
			whiteStars1[i].gameObject.SetActive(false);
			whiteStars2[i].gameObject.SetActive(false);
		}

		// All three mascots start hidden and the branch below turns exactly one back on.
		baby.SetActive(false);
		carrots.SetActive(false);
		wolf.SetActive(false);

		// 모든 baby bunny 구출
		if (level.clearCondition.isGetBaby)
		{
			// The conditions are tested in order, so a level with several flags is shown by the
			// first match: baby, then wolf, then carrots.
			bg.spriteName			= "bg_popup_normal-out";
			bg_in.spriteName		= "bg_cha-bunny";
			ribbon.spriteName		= "bg_title-normal";
			baby.SetActive(true);
			// Outline and underlay are set on the title's material to the green used by the normal
			// theme; only the wolf branch uses red.
			levelNumber.renderer.material.SetColor("_OutlineColor", new Color32(77, 135, 0, 255));
			levelNumber.renderer.material.SetColor("_UnderlayColor", new Color32(77, 135, 0, 255));
			missionText.text = "You saved all the\nbaby bunnies!";
		}
		// 늑대 사냥 성공 ( 늑대 처치 ) 
		else if (level.clearCondition.isKillWolf)
		{
			// Boss theme: boss background and ribbon, the wolf animation and a red title outline.
			bg.spriteName			= "bg_popup_boss-out";
			bg_in.spriteName		= "bg_cha-wolf";
			ribbon.spriteName		= "bg_title-boss";
			wolf.SetActive(true);
			levelNumber.renderer.material.SetColor("_OutlineColor", new Color32(200, 63, 32, 255));
			levelNumber.renderer.material.SetColor("_UnderlayColor", new Color32(200, 63, 32, 255));
			missionText.text = "You beat the wolf!";
		}
		// carrots 획득
		else if (level.clearCondition.isGetCarrot)
		{
			bg.spriteName			= "bg_popup_normal-out";
			bg_in.spriteName		= "bg_cha-bunny";
			ribbon.spriteName		= "bg_title-normal";
			carrots.SetActive(true);
			levelNumber.renderer.material.SetColor("_OutlineColor", new Color32(77, 135, 0, 255));
			levelNumber.renderer.material.SetColor("_UnderlayColor", new Color32(77, 135, 0, 255));
			missionText.text = "You collected\nall the carrots!";
		}
		// Clear 문자를 제외한 클리어 조건이 없는 경우..(모두 터트리기 클리어시)
		else
		{	
			bg.spriteName			= "bg_popup_normal-out";
			bg_in.spriteName		= "bg_cha-bunny";
			ribbon.spriteName		= "bg_title-normal";
			// With no specific condition the normal theme and the carrot animation are reused, and
			// only the mission text differs.
			carrots.SetActive(true);
			levelNumber.renderer.material.SetColor("_OutlineColor", new Color32(77, 135, 0, 255));
			levelNumber.renderer.material.SetColor("_UnderlayColor", new Color32(77, 135, 0, 255));
			missionText.text = "All Burst Bubble!";
		}
		StartCoroutine(StarAnimation());
	}

	public void OnLeavePopup()
	{
		// 클리어 팝업 종료 사운드 재생
		SingletonMonoBehaviour<SoundManager>.Instance.Play("popup_out", SingletonMonoBehaviour<Director>.Instance.volumeRate);
	}

	IEnumerator StarAnimation()
	{
		// 별 들 에니메이션(순차적으로 커지고 회전하고 particle 효과)
        yield return new WaitForSeconds(0.4f);
		
		// Only earned stars are touched, so a 0-star result skips straight to the best check.
		// Scale and full alpha are reset here because the tweens below leave the white flashes
		// transparent and enlarged.
		for (int i = 0 ; i < scoreInfo.star ; i++)
		{
			stars[i].transform.localScale = Vector3.one;
			starBubbles[i].transform.localScale = Vector3.one;
			whiteStars1[i].transform.localScale = Vector3.one * 1.2f;
			whiteStars2[i].transform.localScale = Vector3.one * 1.2f;

			stars[i].color = new Color( 1f, 1f, 1f, 1f);
			starBubbles[i].color = new Color( 1f, 1f, 1f, 1f);
			whiteStars1[i].color = new Color( 1f, 1f, 1f, 1f);
			whiteStars2[i].color = new Color( 1f, 1f, 1f, 1f);
		}
		
		// Each star takes about 0.4 s: it pops to 2x over 0.2 s while its white flashes fade, then
		// eases back to normal size with an overshoot. For 3 stars the best check starts about 1.6
		// s after the popup opens.
		for (int i = 0 ; i < scoreInfo.star; i++)
		{
			stars[i].gameObject.SetActive(true);
			//'커졌다 '줄어들며 회전하는 에니메이션
			starBubbles[i].gameObject.SetActive(true);
			whiteStars2[i].gameObject.SetActive(true);
			whiteStars1[i].gameObject.SetActive(true);

			// whiteStars2 grows to 4x and fades over 0.3 s, outlasting the 0.2 s pop, so its flash
			// is still fading when the star settles.
			HOTween.To(whiteStars2[i].transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one * 4f));
			HOTween.To(whiteStars1[i].transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one * 2f));
			HOTween.To(stars[i].transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one * 2f));
			HOTween.To(starBubbles[i].transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one * 2f));
			HOTween.To(whiteStars2[i], 0.3f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)));
			HOTween.To(whiteStars1[i], 0.3f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)));

			yield return new WaitForSeconds(0.2f);

			HOTween.To(whiteStars1[i].transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one * 1.2f));
			HOTween.To(stars[i].transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
			HOTween.To(starBubbles[i].transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
			
			particle[i].Play();
			// Sound names are one-based, so the first star plays clear_star1.
			SingletonMonoBehaviour<SoundManager>.Instance.Play("clear_star" + (i + 1), SingletonMonoBehaviour<Director>.Instance.volumeRate);
			yield return new WaitForSeconds(0.2f);
		}
		
		// Clear스코어가 기존 최고 점수보다 높았을 경우
		if (scoreInfo.score >= level.record.bestScore)
		{
			// "Best!" 임을 축하하는 사운드 재생
			SingletonMonoBehaviour<SoundManager>.Instance.Play("clear_highscore", SingletonMonoBehaviour<Director>.Instance.volumeRate);

			// Reached when the score is equal to or above the recorded best, so a tie also shows
			// BEST. The badge starts transparent and at 1.2x and fades in to normal size over 0.3
			// s. At the same time its root, started at -100 degrees about z, is rotated by a
			// quaternion tween.
			best.gameObject.SetActive(true);
			best.transform.localScale = Vector3.one * 1.2f;
			bestRoot.transform.eulerAngles = new Vector3(0f, 0f, -100f);
			best.color = new Color(1f, 1f, 1f, 0f);
			
			HOTween.To(best, 0.3f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 1f)));
			HOTween.To(best.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one));
			HOTween.To(bestRoot.transform, 0.3f, new TweenParms().Prop("localRotation", new PlugQuaternion(new Vector3(0f, 0f, 100f), EaseType.Linear, true).Beyond360()));
		}

		// ads - YTIME
		PriveLio.Context.AdManager.ShowInterstitial("YTIME", true, delegate(Boolean success) {
		});
	}

	// 버튼 OnClick 메서드
	void OnClickNext()
	{
		// 버튼 클릭에 대한 사운드 재생
		SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate);
		// ClearType carries the chosen action (Next, Close or Replay) to whoever handles the popup
		// closing.
		Scene.ClosePopup("ClearPopup", ClearType.Next);
	}

	void OnClickClose()
	{
		// 버튼 클릭에 대한 사운드 재생
		SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate);
		Scene.ClosePopup("ClearPopup", ClearType.Close);
	}
	
	void OnClickReplay()
	{
		// 버튼 클릭에 대한 사운드 재생
		SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate);
		Scene.ClosePopup("ClearPopup", ClearType.Replay);
	}

	void OnEscape()
	{
		// Escape closes like the close button, but without the click sound.
		Scene.ClosePopup("ClearPopup", ClearType.Close);
	}
}
