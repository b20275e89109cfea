/*
 * Confirms leaving. OK closes the popup with true, while Close and escape close it with false.
 * Entering and leaving play the popup sounds, the buttons add a click, and escape closes without a
 * sound.
 */
using PriveLio;
using Holoville.HOTween;

using UnityEngine;

using UnityEngine.UI;

using PopUpOption = EasyPopupController.PopUpOption;

public class ExitPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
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
        SingletonMonoBehaviour<SoundManager>.Instance.Play("popup_in", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);
    }

    public void OnLeavePopup()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("popup_out", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);
    }

    private void OnClickClose()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);
        Scene.ClosePopup("ExitPopup", false);
    }

    private void OnClickOk()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);
        // The true result is the only path that reports a confirmed exit.
        Scene.ClosePopup("ExitPopup", true);
    }

    private void OnEscape()
    {
        Scene.ClosePopup("ExitPopup", false);
    }
}
