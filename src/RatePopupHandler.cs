/*
 * Asks the player to rate the game and returns true or false to the opener through ClosePopup.
 * Accepting saves a flag in the tutorial data that records the review was opened, and then opens
 * the store page.
 */
using UnityEngine;
using PriveLio;
using Data;


public class RatePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
    private tk2dCamera cam;
    [SerializeField]
    private GameObject curtain;

    public void DoDataExchange()
    {

    }

    public void OnEnterPopup(object param)
    {
        SoundManager.Instance.Play("popup_in", Director.Instance.volumeRate);
    }

    public void OnLeavePopup()
    {
        SoundManager.Instance.Play("popup_out", Director.Instance.volumeRate);
    }

    void OnClickOk()
    {
        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate);
        // The flag is saved before the store opens, so the acceptance is recorded even if the app
        // then leaves the foreground.
        Data.root.tutorialdata.record.isOpendReview = true;
        Data.root.tutorialdata.SaveContext();
        Store.UncleBill.OpenStore();
        Scene.ClosePopup("RatePopup", true);
    }

    void OnClickClose()
    {
        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate);
        Scene.ClosePopup("RatePopup", false);
    }

    /// <summary>
    /// The escape key acts like close and gives a false result, but plays no click sound.
    /// </summary>
    void OnEscape()
    {
        Scene.ClosePopup("RatePopup", false);
    }
}
