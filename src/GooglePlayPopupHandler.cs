/*
 * Lets the player sign in to the social platform and open achievements or leaderboards. SetBtn
 * shows either the live buttons or their off versions with a sign-in button, depending on network
 * reachability and Unity's local user state. When sign-in is needed, the screen is locked with
 * "Loading" while Authenticate runs and is unlocked in its callback. The achievement and
 * leaderboard buttons sync achievements and leaderboards first. If the player is not yet
 * authenticated, they sign in first and continue only on success.
 */
using PriveLio;

using UnityEngine;

using UnityEngine.UI;

using PopUpOption = EasyPopupController.PopUpOption;


public class GooglePlayPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject curtain;

    public GameObject achievement;
    public GameObject achievementOff;
    public GameObject leaderboard;
    public GameObject leaderboardOff;
    public GameObject signIn;

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("popup_in", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);
        SetBtn();
    }

    public void OnLeavePopup()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("popup_out", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);
    }

    private void OnClickSignIn()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);

        // With no network, the tap does nothing beyond the click sound and the screen is never
        // locked.
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return;

        Scene.Lock("Loading");
        // The callback unlocks the screen and refreshes the buttons whether or not sign-in
        // succeeded.
        Context.SocialPlatformBase.Authenticate((bool success) =>
        {
            Scene.Unlock();
            SetBtn();
        });
    }

    private void OnClickClose()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);
        Scene.ClosePopup("GooglePlayPopup", false);
    }

    private void OnClickAchieve()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);

        // When already authenticated, the popup syncs and opens the achievements screen with no
        // lock.
        if (Context.SocialPlatformBase.Authenticated)
        {
            AchievementReporter.SyncSocial();
            AchievementReporter.SyncLeader();
            Context.SocialPlatformBase.ShowAchievementsUI();
        }
        else
        {
            Scene.Lock("Loading");
            Context.SocialPlatformBase.Authenticate(success =>
            {
                Scene.Unlock();

                if (success)
                {
                    SetBtn();

                    AchievementReporter.SyncSocial();
                    AchievementReporter.SyncLeader();
                    Context.SocialPlatformBase.ShowAchievementsUI();
                    Context.SocialPlatformBase.Authenticate(null);
                }
                else
                {
                    // On failure only a warning is logged, and the buttons keep their state.
                    Debug.LogWarning("SocialInit Fail");
                }
            });
        }
    }

    private void OnClickLeader()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);

        // Same flow as the achievements button, but it opens the leaderboard screen.
        if (Context.SocialPlatformBase.Authenticated)
        {
            AchievementReporter.SyncSocial();
            AchievementReporter.SyncLeader();
            Context.SocialPlatformBase.ShowLeaderboardUI();
        }
        else
        {
            Scene.Lock("Loading");
            Context.SocialPlatformBase.Authenticate(success =>
            {
                Scene.Unlock();

                if (success)
                {
                    SetBtn();

                    AchievementReporter.SyncSocial();
                    AchievementReporter.SyncLeader();
                    Context.SocialPlatformBase.ShowLeaderboardUI();
                    Context.SocialPlatformBase.Authenticate(null);
                }
                else
                {
                    Debug.LogWarning("SocialInit Fail");
                }
            });
        }

    }

    private void SetBtn()
    {
        // Both conditions must hold. This reads Social.localUser rather than the
        // Context.SocialPlatformBase.Authenticated flag that the click handlers check.
        if (Application.internetReachability != NetworkReachability.NotReachable 
            && Social.localUser.authenticated)
        {
            achievement.SetActive(true);
            achievementOff.gameObject.SetActive(false);
            leaderboard.SetActive(true);
            leaderboardOff.SetActive(false);
            signIn.SetActive(false);
        }
        else
        {
            achievement.SetActive(false);
            achievementOff.SetActive(true);
            leaderboard.SetActive(false);
            leaderboardOff.SetActive(true);
            signIn.SetActive(true);
        }
    }

    private void OnEscape()
    {
        Scene.ClosePopup("GooglePlayPopup", false);
    }
}
