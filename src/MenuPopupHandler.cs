/*
 * Drives a slide-out menu of settings and navigation buttons whose contents depend on the scene
 * named in the param. OnEnterPopup builds the list of visible buttons, stacks them all at the menu
 * button's position and then tweens each one out to the right. Closing runs the reverse tween
 * first and only then closes the popup. The popup passes isLevelScene as its result, which records
 * whether Exit moved from the play scene to the level scene. The toggles flip and save sound and
 * notification options, then redraw their icons from the saved values.
 */
using UnityEngine;
using System.Collections;
using PriveLio;
using System.Collections.Generic;
using PriveLio.Utils;
using PriveLio.Context;
using JsonFx.Json;

public class MenuPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject curtain;
    public GameObject bottom;
    public GameObject bg;

    public tk2dSprite menu;
    public tk2dSprite bgm;
    public tk2dSprite sfx;
    public tk2dSprite notice;
    public tk2dSprite feedback;
    public tk2dSprite exit;

	public tk2dSprite gamecenter;

    public tk2dSprite menuIcon;
    public tk2dSprite bgmIcon;
    public tk2dSprite sfxIcon;
    public tk2dSprite noticeIcon;

	public tk2dSprite gamecenterIcon;

    /// <summary>
    /// Holds the buttons that take part in the open and close tweens, in order. The position in
    /// this list sets how far a button slides.
    /// </summary>
    private List<GameObject> items = new List<GameObject>();
    private string sceneName = string.Empty;
    /// <summary>
    /// This is the result passed to ClosePopup. It is true only after Exit is pressed in PlayScene.
    /// </summary>
    private bool isLevelScene;

    public void DoDataExchange()
    {

    }

    public void OnEnterPopup(object param)
    {
        // The param must be a string scene name. A name other than the three checked here leaves
        // only bgm and sfx in items, while notice, feedback, gamecenter and exit stay visible but
        // are not animated.
        sceneName = (string)param;
        bg.SetActive(true);
        notice.gameObject.SetActive(true);
        feedback.gameObject.SetActive(true);
		gamecenter.gameObject.SetActive(true);
        exit.gameObject.SetActive(true);
        // The list is rebuilt on every open so that buttons from an earlier scene do not slide.
        items.Clear();
        items.Add(bgm.gameObject);
        items.Add(sfx.gameObject);
        menuIcon.spriteName = "icon_list";
        if (sceneName.Equals("PlayScene"))
        {
            notice.gameObject.SetActive(false);
            feedback.gameObject.SetActive(false);
			gamecenter.gameObject.SetActive(false);
            items.Add(exit.gameObject);
            menuIcon.spriteName = "icon_menu";
        }
        else if (sceneName.Equals("LevelScene"))
        {
			gamecenter.gameObject.SetActive(false);
            items.Add(notice.gameObject);
            items.Add(feedback.gameObject);
            items.Add(exit.gameObject);
        }
        else if (sceneName.Equals("MainScene"))
        {
            items.Add(notice.gameObject);
            exit.gameObject.SetActive(false);
            items.Add(feedback.gameObject);
			items.Add (gamecenter.gameObject);
            // In the main scene the same button shows a Game Center icon on Apple stores and a
            // Google Play icon elsewhere, which matches the branch taken in OnClickAchievement.
            if (PriveLio.Platform.Info.storeType == StoreType.Apple)
            {
                gamecenterIcon.spriteName = "icon_gamecenter";
            }
            else
            {
                gamecenterIcon.spriteName = "icon_googleplay";
            }
		}
        BunnyBannerAnchor.SetBottomPosition(bottom);
        SetBtn();
        // This must run before the open tween, because that tween's targets are offsets from each
        // button's current position. Without the reset, repeated openings would push the buttons
        // further right each time.
        InitBtnPosition();
        StartCoroutine(CoBtnOpenAnimation());
    }

	public void OnLeavePopup()
    {
        
    }

    void InitBtnPosition()
    {
        // All buttons sit on the menu button's x and y and differ only in z depth, so they start
        // hidden in one stack.
        bgm.transform.localPosition = menu.transform.localPosition + Vector3.forward * 1;
        sfx.transform.localPosition = menu.transform.localPosition + Vector3.forward * 2;
        notice.transform.localPosition = menu.transform.localPosition + Vector3.forward * 3;
        feedback.transform.localPosition = menu.transform.localPosition + Vector3.forward * 3;
        exit.transform.localPosition = menu.transform.localPosition + Vector3.forward * 4;
		gamecenter.transform.localPosition = menu.transform.localPosition + Vector3.forward * 5;
    }

    IEnumerator CoBtnOpenAnimation()
    {
        curtain.SetActive(true);
        for (int i = 0; i < items.Count; i++)
        {
            // Button i moves right by (i + 1) * 1.7. In PlayScene the order is bgm, sfx, exit,
            // which puts them 1.7, 3.4 and 5.1 to the right.
            Holoville.HOTween.HOTween.To(items[i].transform, 0.2f, new Holoville.HOTween.TweenParms().Prop("localPosition", items[i].transform.localPosition + Vector3.right * (i + 1) * 1.7f));
        }
        // The wait matches the 0.2 s tween length, so the curtain stays up exactly while the
        // buttons are moving.
        yield return new WaitForSeconds(0.2f);
        curtain.SetActive(false);
    }

	IEnumerator CoBtnCloseAnimation(System.Action end)
    {
        curtain.SetActive(true);
        for (int i = 0; i < items.Count; i++)
        {
            // Each button goes back to the menu position at depth i + 1, which follows its place
            // in items rather than the depths set in InitBtnPosition.
            Holoville.HOTween.HOTween.To(items[i].transform, 0.2f, new Holoville.HOTween.TweenParms().Prop("localPosition", menu.transform.localPosition + Vector3.forward * (i + 1)));
        }
        yield return new WaitForSeconds(0.2f);
        // The callback runs after the tween time has passed, so the popup closes only once the
        // buttons are back in the stack.
        if (end != null) end();
        curtain.SetActive(false);
    }

    void OnClickSettingBgm()
    {
        // The toggle is saved before the Director applies it, so the applied state and the stored
        // state match.
        Data.root.options.record.bgm = !Data.root.options.record.bgm;
        Data.root.options.SaveContext();
        Director.Instance.BGMSetting();
        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate);
        SetBtn();
    }

    void OnClickSettingSfx()
    {
        Data.root.options.record.sfx = !Data.root.options.record.sfx;
        Data.root.options.SaveContext();
        Director.Instance.SFXSetting();
        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate);
        SetBtn();
    }

    void OnClickSettingNotice()
    {
        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate);
        Data.root.options.record.notice = !Data.root.options.record.notice;
        Data.root.options.SaveContext();

		// Turning notices on registers the local alarms and enables remote notifications. Turning
		// them off unregisters every alarm and disables remote notifications.
		if (Data.root.options.record.notice)
		{
			BunnyPopAlarm.RegisterAlarm();
            PriveLio.Context.RemoteNotification.SetRemote(true);
		}
		else
		{
			BunnyPopAlarm.AllUnRegister();
            PriveLio.Context.RemoteNotification.SetRemote(false);
		}
        SetBtn();
    }

    void OnClickFeedBack()
    {
        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate);
        NativeInterface.SendFeedback("support@feedback.example");
        // Feedback resets the result to false before closing, so the opener is not told to treat
        // it as a return to the level scene.
        isLevelScene = false;
        OnClickClose();
    }

    void OnClickExit()
    {
        bg.SetActive(false);
        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate);
        // Only PlayScene and LevelScene have a destination. In MainScene the exit button is
        // hidden, so this handler does nothing there beyond hiding bg.
        if (sceneName.Equals("PlayScene"))
        {
            // The two false values are scene arguments passed unchanged to LevelScene.
            Scene.ChangeTo("LevelScene", new object[]{ false, false });
            isLevelScene = true;
            OnClickClose();
        }
        else if (sceneName.Equals("LevelScene"))
        {
            Scene.ChangeTo("MainScene");
            isLevelScene = false;
            OnClickClose();
        }
    }


    void OnClickClose()
    {
        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate);
        // The close sound plays before the tween, and the popup itself closes only from the
        // tween's end callback.
        StartCoroutine(CoBtnCloseAnimation(delegate {Scene.ClosePopup("MenuPopup", isLevelScene); }));
    }

	void OnClickAchievement()
	{
		SoundManager.Instance.Play("common_button", Director.Instance.volumeRate);
        if (PriveLio.Platform.Info.storeType == StoreType.Apple)
        {
            if (SocialPlatformBase.Authenticated)
            {
                AchievementReporter.SyncSocial();
                AchievementReporter.SyncLeader();
                SocialPlatformBase.ShowAchievementsUI();
            }
            else
            {
                // The scene stays locked while authentication is pending, and the callback unlocks
                // it first, whether the sign-in succeeded or failed.
                Scene.Lock("Loading");
                PriveLio.Context.SocialPlatformBase.Authenticate(delegate(bool success){
                    Scene.Unlock();
                    if(success)
                    {
                        // After a successful sign-in, social and leaderboard data are synced
                        // before the achievements screen opens.
                        AchievementReporter.SyncSocial();
                        AchievementReporter.SyncLeader();
                        PriveLio.Context.SocialPlatformBase.ShowAchievementsUI();
                        PriveLio.Context.SocialPlatformBase.Authenticate();
                    }
                    else
                    {
                        Debug.LogWarning("SocialInit Fail");
                    }
                });
            }
        }
        else
        {
            Scene.ShowPopup("GooglePlayPopup");
        }
	}

    void SetBtn()
    {
        // The icons always mirror the saved options, so SetBtn is called after each toggle and on
        // every open.
        bgmIcon.spriteName = (Data.root.options.record.bgm) ? "icon_bgm_on" : "icon_bgm_off";
        sfxIcon.spriteName = (Data.root.options.record.sfx) ? "icon_sfx_on" : "icon_sfx_off";
        noticeIcon.spriteName = (Data.root.options.record.notice) ? "icon_noti_on" : "icon_noti_off";
    }

    void OnEscape()
    {
        OnClickClose();
    }
}
