/*
 * Asks the player for feedback. The mail button marks in tutorial data that the review mail was
 * opened, saves that record, starts a feedback mail through the native interface, and closes with
 * true. Close and escape close with false.
 */
using PriveLio;
using Holoville.HOTween;

using UnityEngine;

using UnityEngine.UI;

using PopUpOption = EasyPopupController.PopUpOption;

public class FeedBackPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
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
        SingletonMonoBehaviour<SoundManager>.Instance.Play("popup_in", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);
    }

    public void OnLeavePopup()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("popup_out", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);
    }

    private void OnClickMail()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);
        // The flag is set and saved before the mail is opened, so it is stored even if sending
        // goes no further.
        DataContainer<Data.Root>.Data.tutorialdata.record.isOpendReviewMail = true;
        DataContainer<Data.Root>.Data.tutorialdata.SaveContext();
        NativeInterface.SendFeedback("feedback@studio.example", null);
        Scene.ClosePopup("FeedBackPopup", true);
    }

    private void OnClickClose()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);
        Scene.ClosePopup("FeedBackPopup", false);
    }

    private void OnEscape()
    {
        Scene.ClosePopup("FeedBackPopup", false);
    }
}
