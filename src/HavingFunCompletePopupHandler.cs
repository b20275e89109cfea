/*
 * Shows a simple completion popup. Entering and leaving play the popup sounds, and Close plays a
 * click before closing. Escape closes silently. Both close paths call ClosePopup with only the
 * popup name and pass no result flag.
 */
using PriveLio;
using Holoville.HOTween;

using UnityEngine;

using UnityEngine.UI;

using PopUpOption = EasyPopupController.PopUpOption;


public class HavingFunCompletePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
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

    private void OnClickClose()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);
        Scene.ClosePopup("HavingFunCompletePopup");
    }

    private void OnEscape()
    {
        Scene.ClosePopup("HavingFunCompletePopup");
    }
}
