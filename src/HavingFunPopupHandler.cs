/*
 * Plays the popup's in and out sounds and closes the popup with one of three result strings,
 * "Rate", "FeedBack" or "Close". The opener of "HavingFunPopup" gets that string and chooses what
 * to do next.
 */
using UnityEngine;
using PriveLio;

public class HavingFunPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
    private Camera cam;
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

    void OnClickReview()
    {
        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate);
        Scene.ClosePopup("HavingFunPopup", "Rate");
    }

    void OnClickMail()
    {
        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate);
        Scene.ClosePopup("HavingFunPopup", "FeedBack");
    }

    void OnClickClose()
    {
        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate);
        Scene.ClosePopup("HavingFunPopup", "Close");
    }

    /// <summary>
    /// The escape key gives the same "Close" result as the close button, but plays no click sound.
    /// </summary>
    void OnEscape()
    {
        Scene.ClosePopup("HavingFunPopup", "Close");
    }
}
