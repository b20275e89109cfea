/*
 * Shows the reward for one day of a daily streak. The popup takes an object array of item id,
 * count and day. The day picks the icon sprite and nudges the count text sideways, while the
 * item's inventory name, pluralised when the count is above one, fills the message. The animation
 * coroutine hides every piece, then pops in the title, icon and shine before the messages and
 * button. Day 6 alone gets an extra treasure sequence that swaps the icon for icon2 and then
 * icon3. The close and OK buttons and escape all close the popup the same way.
 */
using System.Collections;
using System.Collections.Generic;

using PriveLio;
using Holoville.HOTween;

using UnityEngine;

using UnityEngine.UI;

using TMPro;

using PopUpOption = EasyPopupController.PopUpOption;


public class DailySubPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
    private tk2dCamera cam;
    [SerializeField]
    private GameObject curtain;

    public tk2dSprite icon;
    public tk2dSprite icon2;
    public tk2dSprite icon3;
    public tk2dSprite shine;
    public GameObject coloredPaper;
    public TextMeshPro title;
    public TextMeshPro message;
    public TextMeshPro message2;
    public GameObject btn;
    public DropAnimationHandler particle;

    /// <summary>
    /// These defaults are overwritten on every OnEnterPopup.
    /// </summary>
    private int day = 0;
    private string itemId = "bunnycoin";
    private int rewardCount = 35;

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        // param must be an object array of at least three items holding a string, a boxed int and
        // a boxed int; any other shape throws on the casts.
        object[] objs = (object[])param;

        itemId = (string)objs[0];
        rewardCount = (int)objs[1];
        day = (int)objs[2];

        // The count text goes back to x 0.47 on every entry, so the shifts for days 2 and 5 do not
        // carry over to a later opening.
        message2.transform.localPosition = new Vector3(0.47f, message2.transform.localPosition.y, message2.transform.localPosition.z);

        // A day outside 0..6 keeps whatever sprite the icon already had.
        switch (day)
        {
            case 0:
                icon.spriteName = "img_coin35";
                break;
            case 1:
                icon.spriteName = "img_coin35";
                break;
            case 2:
                icon.spriteName = "booster_super-guide";
                message2.transform.localPosition = new Vector3(-0.6f, message2.transform.localPosition.y, message2.transform.localPosition.z);
                break;
            case 3:
                icon.spriteName = "img_coin390";
                break;
            case 4:
                icon.spriteName = "img_coin390";
                break;
            case 5:
                icon.spriteName = "booster_rainbow";
                message2.transform.localPosition = new Vector3(-0.14f, message2.transform.localPosition.y, message2.transform.localPosition.z);
                break;
            case 6:
                icon.spriteName = "img_treasure";
                break;
        }

        var inv = Context.UncleBill.GetInventoryItemByID(itemId);
        // The plural is made by appending "s", so a count of 2 turns a name X into Xs, while a
        // count of 1 keeps X.
        message.text = string.Format("You got         {0}", rewardCount > 1 ? inv.name + "s" : inv.name);
        message2.text = string.Format("{0}", rewardCount);

        // Only day 6 takes the long treasure path.
        StartCoroutine(coDailySubPopupAnimation(day == 6));
    }

    public void OnLeavePopup()
    {
    }

    private void OnClickClose()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);
        Scene.ClosePopup("DailySubPopup");
    }

    private void OnClickOk()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);
        Scene.ClosePopup("DailySubPopup");
    }

    private IEnumerator coDailySubPopupAnimation(bool lastDay)
    {
        // Everything starts hidden or at zero scale so each piece can pop in on cue. icon2 is
        // inactive but kept at full scale because it is shown at full size and then shrunk.
        title.transform.localScale = Vector3.zero;
        message.transform.localScale = Vector3.zero;
        message2.transform.localScale = Vector3.zero;
        icon.gameObject.transform.localScale = Vector3.zero;
        icon2.gameObject.SetActive(false);
        icon2.gameObject.transform.localScale = Vector3.one;
        icon3.gameObject.SetActive(false);
        icon3.gameObject.transform.localScale = Vector3.zero;
        shine.gameObject.transform.localScale = Vector3.zero;
        btn.gameObject.transform.localScale = Vector3.zero;
        particle.gameObject.SetActive(false);
        coloredPaper.SetActive(false);

        // Title, icon and shine pop in 0.1 s apart, and the sound plays 0.5 s after the shine
        // starts.
        title.gameObject.Popup(0.5f);
        yield return new WaitForSeconds(0.1f);
        icon.gameObject.SetActive(true);
        icon.gameObject.Popup(0.5f);
        yield return new WaitForSeconds(0.1f);
        shine.gameObject.Popup(0.5f);

        yield return new WaitForSeconds(0.5f);
        SingletonMonoBehaviour<SoundManager>.Instance.Play("common_congrat", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);

        if (lastDay)
        {
            Sequence seq = new Sequence();
            // Bounce and rotation shake run together from time 0 of one sequence.
            seq.Insert(0, icon.gameObject.Bounce(0.2f, 2, 0.2f));
            seq.Insert(0, icon.gameObject.ShakeRot(1f, 7f));
            // The rotation is zeroed before the sequence plays, so the shake starts from upright.
            icon.transform.localRotation = Quaternion.identity;
            seq.Play();
            yield return new WaitForSeconds(0.4f);
            // EaseInBack dips the icon slightly before it grows to 1.2.
            HOTween.To(icon.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1.2f, 1.2f, 1.2f)).Ease(EaseType.EaseInBack));
            yield return new WaitForSeconds(0.2f);

            particle.gameObject.SetActive(true);
            particle.StartAnimation();
            SingletonMonoBehaviour<SoundManager>.Instance.Play("common_treasure", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);

            // The icon is swapped for icon2 in the same frame the particle starts, so the switch
            // is covered by the effect.
            icon.gameObject.SetActive(false);
            icon2.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.2f);

            HOTween.To(icon2.transform, 0.4f, new TweenParms().Prop("localScale", Vector3.zero));
            yield return new WaitForSeconds(0.4f);
            icon3.gameObject.SetActive(true);
            // icon3 grows while icon2 has already shrunk away, and the colored paper appears only
            // after this grow starts.
            HOTween.To(icon3.transform, 0.4f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));

            coloredPaper.SetActive(true);
        }
        else
        {
            coloredPaper.SetActive(true);
        }

        // Both message lines grow together, and the button follows 0.2 s later.
        HOTween.To(message.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
        HOTween.To(message2.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
        yield return new WaitForSeconds(0.2f);
        HOTween.To(btn.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
    }

    /// <summary>
    /// Escape closes without the button sound the buttons play.
    /// </summary>
    private void OnEscape()
    {
        Scene.ClosePopup("DailySubPopup");
    }
}
