/*
 * Shows the failure popup for the Level passed in. The level's clear condition picks the outer and
 * inner background sprites, which character group is shown, and the mission text. Retry closes
 * with true, while Close and escape close with false.
 */
using Data;

using PriveLio;
using Holoville.HOTween;

using UnityEngine;

using UnityEngine.UI;

using TMPro;

using PopUpOption = EasyPopupController.PopUpOption;

public class FailPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject curtain;

    public tk2dSprite bg_in;
    public GameObject wolf;
    public GameObject baby;
    public GameObject carrots;
    public tk2dSlicedSprite bg;
    public TextMeshPro missionText;

    Level level;

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("popup_in", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);

        level = (Level)param;
        // All three groups are hidden first so that only the branch below turns one back on.
        baby.SetActive(false);
        carrots.SetActive(false);
        wolf.SetActive(false);

        // Flags are tested in order: baby, then wolf, then carrot. The first true flag wins, so a
        // level with both baby and wolf flags shows the baby layout.
        if (level.clearCondition.isGetBaby)
        {
            bg.spriteName = "bg_popup_normal-out";
            bg_in.spriteName = "bg_cha-fail";

            baby.SetActive(true);
            missionText.text = "You failed to\nsave all the\nbaby bunnies…";
        }
        else if (level.clearCondition.isKillWolf)
        {
            // Only the wolf case uses the boss background and the wolf art.
            bg.spriteName = "bg_popup_boss-out";
            bg_in.spriteName = "bg_cha-wolf";

            wolf.SetActive(true);
            missionText.text = "You failed to\ndefeat the wolf…";
        }
        else if (level.clearCondition.isGetCarrot)
        {
            bg.spriteName = "bg_popup_normal-out";
            bg_in.spriteName = "bg_cha-fail";

            carrots.SetActive(true);
            missionText.text = "You failed\nto collect\nall the carrots...";
        }
        else
        {
            // With no flag set, the popup falls back to the same carrot layout and text as the
            // carrot case.
            bg.spriteName = "bg_popup_normal-out";
            bg_in.spriteName = "bg_cha-fail";

            carrots.SetActive(true);
            missionText.text = "You failed\nto collect\nall the carrots...";
        }
    }

    public void OnLeavePopup()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("popup_out", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);
    }

    private void OnClickRetry()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);
        // The true result marks a retry, unlike Close and escape.
        Scene.ClosePopup("FailPopup", true);
    }

    private void OnClickClose()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);
        Scene.ClosePopup("FailPopup", false);
    }

    private void OnEscape()
    {
        Scene.ClosePopup("FailPopup", false);
    }
}
