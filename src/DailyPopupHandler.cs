using UnityEngine;
using System;
using PriveLio.View;
using PriveLio;
using Holoville.HOTween;
using PriveLio.Diagnostics;

/// <summary>
/// Seven-day login calendar; day index is whole days since the first open, stored in PlayerPrefs.
/// </summary>
public class DailyPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	// Daily 보상의 상태
	enum STATUS { PAST, NONPAST, TODAY, FUTURE };

	public tk2dSprite[] item;                     // 7일 동안 보상하는 item
	public GameObject[] day;                    // Day1 ~ Day7 text
	public GameObject[] today;                  // Today text
	public GameObject[] curtains;               // 보상을 받을수 없을 때 (참가하지 않았을 경우) 덮는 curtain
	public tk2dSprite[] stamp;                    // 참가 이후 보상받았을 경우 붉은 스탬프 효과
	public GameObject confirmButton;

	public void DoDataExchange () {
	}

	public void OnEnterPopup ( object param )
	{
		// "Reward" 보상 팝업 ( 매일(7일) 참가시 보상 팝업 ) 나타나는 사운드 재생
		SingletonMonoBehaviour<SoundManager>.Instance.Play("popup_in", SingletonMonoBehaviour<Director>.Instance.volumeRate);

        // 첫 참여 (rewardStart가 "NONE")
        if (PlayerPrefs.GetString("REWARD_START" , "NONE").Equals("NONE"))
        {
			// Only the first ever open sets REWARD_START; later opens reuse it, so day 0 is fixed
			// to that moment.
			PlayerPrefs.SetString("REWARD_START", DateTime.Now.ToString());
			PlayerPrefs.Save();
        }

        // 마지막 방문 시간 갱신
        PlayerPrefs.SetString("REWARD_TIME", DateTime.Now.ToString());
		PlayerPrefs.Save();

		string startString = PlayerPrefs.GetString("REWARD_START", "NONE");
		// DateTime.Parse reads back the ToString text, so both depend on the same current culture
		// format.
		TimeSpan dT = DateTime.Now - DateTime.Parse(startString);
		
		for (var i=0; i<7; i++) 
		{
			// Day i is granted once: REWARD_i marks it, and a later opening that day shows it
			// stamped. After day 6 no slot matches and nothing is granted.
			if (i == dT.Days && PlayerPrefs.GetString("REWARD_"+i, "NONE").Equals("NONE")) 
			{
				SetAttendUI(i, STATUS.TODAY);
				RewardItem(i);
				PlayerPrefs.SetString("REWARD_" + i, "REWARD");
			} 
			else if (i < dT.Days && PlayerPrefs.GetString("REWARD_"+i, "NONE").Equals("NONE")) 
			{			// 7일 보상중 참여하지 않은 날짜이곤 지난 날짜일 경우
				SetAttendUI(i, STATUS.NONPAST);
			} 
			else if (i <= dT.Days && !PlayerPrefs.GetString("REWARD_"+i, "NONE").Equals("NONE")) 
			{			// 7일 보상중 참여한 날짜이고 이미 보상받았을 경우
				SetAttendUI(i, STATUS.PAST);
			} 
			else if ( i > dT.Days )
			{			// 7일 보상중 (현재보다) 다가올 날짜일 경우
				SetAttendUI(i, STATUS.FUTURE);
			}
		}
	}

	public void OnLeavePopup()
	{
		// 종료에 대한 사운드 재생
		SingletonMonoBehaviour<SoundManager>.Instance.Play("popup_out", SingletonMonoBehaviour<Director>.Instance.volumeRate);
	}

	/// <summary>
	/// Rewards: days 0,1,3,4,6 give 15,20,30,35,60 coins; day 2 one superguide; day 5 three
	/// rainbows. Any other day grants 0 coins.
	/// </summary>
	void RewardItem( int day )
	{
		Debugger.Assert( day >= 0 , "DailyPopupHandler day >= 0" );
			
		string rewardType = "bunnycoin";
		int count = 0;
		
		switch(day)
		{
			case 0: rewardType = "bunnycoin"; count = 15; break;
			case 1: rewardType = "bunnycoin"; count = 20; break;
			case 2: rewardType = "superguide"; count = 1; break;
			case 3: rewardType = "bunnycoin"; count = 30; break;
			case 4: rewardType = "bunnycoin"; count = 35; break;
			case 5: rewardType = "rainbow"; count = 3; break;
			case 6: rewardType = "bunnycoin"; count = 60; break;
			default: break;
		}
		
		Wallet.Gain(rewardType, count, "SEVEN_REWARD");
		Wallet.Save();
		
		Scene.ShowPopup("DailySubPopup", new object[] { rewardType, count, day }, delegate(object close) {
		    // The last day closes the whole calendar once its sub-popup closes, instead of
		    // stamping.
		    if ( day == 6 )
			    Scene.ClosePopup("DailyPopup");
		    else
		    {		    
			    item[day].gameObject.SetActive(false);
			    stamp[day].gameObject.SetActive(true);
				stamp[day].color = new Color(1f, 1f, 1f, 0f);
				stamp[day].transform.localScale = Vector3.one * 3f;

				// The stamp drops from 3x scale and alpha 0 after a 0.2s delay; the stamp sound
				// plays when the sequence completes.
				Sequence seq = new Sequence (new SequenceParms ()
					.OnComplete (delegate() {
						// 스템프가 보상 아이템 팝업 아래의 Day(보상에 대한 것)에 적용됐을 때 사운드 재생
						SingletonMonoBehaviour<SoundManager>.Instance.Play("common_stamp", SingletonMonoBehaviour<Director>.Instance.volumeRate);
				}));
				seq.Insert(0.2f, HOTween.To(stamp[day].transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack)));
				seq.Insert(0.2f, HOTween.To(stamp[day], 0.5f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 1f))));

				seq.Play();
			}
		});
	}

	/// <summary>
	/// Each status toggles item, stamp, day label, today label and curtain for one slot; all five
	/// arrays need at least seven entries.
	/// </summary>
	void SetAttendUI( int arrayIndex, STATUS status )
	{
		Debugger.Assert( arrayIndex >= 0 , "DailyPopupHandler index >= 0" );

		if ( status == STATUS.TODAY )
		{
			item[arrayIndex].gameObject.SetActive(true);
			stamp[arrayIndex].gameObject.SetActive(false);
            day[arrayIndex].SetActive(false);
			today[arrayIndex].SetActive(true);
			curtains[arrayIndex].SetActive(false);
		}
		else if ( status == STATUS.FUTURE )
		{
			item[arrayIndex].gameObject.SetActive(true);
			stamp[arrayIndex].gameObject.SetActive(false);
            day[arrayIndex].SetActive(true);
			today[arrayIndex].SetActive(false);
			curtains[arrayIndex].SetActive(false);
		}
		else if ( status == STATUS.PAST )
		{
            item[arrayIndex].gameObject.SetActive(false);
			stamp[arrayIndex].gameObject.SetActive(true);
			day[arrayIndex].SetActive(true);
			today[arrayIndex].SetActive(false);
			curtains[arrayIndex].SetActive(false);
		}
		else if ( status == STATUS.NONPAST )
		{
            item[arrayIndex].gameObject.SetActive(true);
			stamp[arrayIndex].gameObject.SetActive(false);
			day[arrayIndex].SetActive(true);
			today[arrayIndex].SetActive(false);
			curtains[arrayIndex].SetActive(true);
		} 
	}

	void OnClosePopup()
	{
		// 버튼 클릭에 대한 사운드 재생
		SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate);
		Scene.ClosePopup("DailyPopup");
	}

	void OnEscape()
	{
		Scene.ClosePopup("DailyPopup");
	}
}
