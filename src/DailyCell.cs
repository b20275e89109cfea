/*
 * Drives one cell of the daily reward board: it idles with an endless squash-and-stretch wobble,
 * gets a reward to show, and then plays a reveal. Init resets the cover, icon, bubble and effects
 * to their closed state and starts the wobble. SetData picks the icon sprite and count text from a
 * reward item. CoOpenAnimation stops the wobble, pops the bubble, fires the particle and Spine
 * explosion, shrinks and fades the cover, then grows the icon. Init must run before
 * CoOpenAnimation, because the wobble sequence it kills is created only by StartGgulung.
 */
using System.Collections;
using System.Collections.Generic;

using PriveLio;
using Holoville.HOTween;

using UnityEngine;

using UnityEngine.UI;

using TMPro;
using Spine.Unity;


public class DailyCell : MonoBehaviour
{
    public DailyRewardItem rewardItem;
    public tk2dSprite icon;
    public TextMeshPro text;
    public tk2dSprite cover;
    public GameObject bubble;
    public GameObject shine;
    public SkeletonAnimation matchAnimator;
    public ParticleSystem matchParticle;

    /// <summary>
    /// Looping wobble tween; it stays null until StartGgulung runs.
    /// </summary>
    private Sequence ggulung;


    public void Init()
    {
        shine.SetActive(false);
        matchParticle.Stop();
        matchAnimator.gameObject.SetActive(false);
        // Resets the Spine skeleton so a reopened cell does not keep the pose left by a previous
        // explosion.
        matchAnimator.Initialize(true);

        cover.gameObject.transform.localScale = Vector3.one;
        cover.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        // The icon starts at zero scale, so the reward stays hidden until CoOpenAnimation grows
        // it.
        icon.gameObject.transform.localScale = Vector3.zero;
        bubble.transform.localScale = Vector3.one;

        StartGgulung();
    }

    public void SetData(DailyRewardItem _rewardItem)
    {
        rewardItem = _rewardItem;

        // Names must match exactly, and an unknown name leaves the previous sprite in place. Coin
        // counts of 5 or less use the small coin sprite, so 5 shows daily_coin and 10 shows
        // img_coin35.
        if(rewardItem.itemName.Equals("bunnycoin"))
        {
            if(rewardItem.itemCount <= 5)
                icon.spriteName = "daily_coin";
            else
                icon.spriteName = "img_coin35";
        }
        else if (rewardItem.itemName.Equals("rainbow"))
            icon.spriteName = "booster_rainbow";
        else if (rewardItem.itemName.Equals("superguide"))
            icon.spriteName = "booster_super-guide";
        else if (rewardItem.itemName.Equals("fire"))
            icon.spriteName = "booster_fire-ball";
        else if (rewardItem.itemName.Equals("firecracker"))
            icon.spriteName = "booster_fire-cracker";
        else if (rewardItem.itemName.Equals("lightning"))
            icon.spriteName = "booster_lightning";

        text.text = rewardItem.itemCount.ToString();
    }

    private void StartGgulung()
    {
        transform.localScale = Vector3.one;

        // A loop count of -1 repeats forever, and Yoyo plays each cycle forward then backward. One
        // forward pass lasts 0.6 s: 0.2 s to a wide, short shape, then 0.4 s to a narrow, tall
        // shape.
        ggulung = new Sequence(new SequenceParms().Loops(-1, LoopType.Yoyo));
        ggulung.Insert(0f, HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1.05f, 0.95f, 1.0f))));
        ggulung.Insert(0.2f, HOTween.To(transform, 0.4f, new TweenParms().Prop("localScale", new Vector3(0.95f, 1.05f, 1.0f))));
        ggulung.Play();
    }

    public IEnumerator CoOpenAnimation(bool isChoice)
    {
        // Killing the loop can leave the cell mid-wobble, so the scale is set back to one.
        ggulung.Kill();
        transform.localScale = Vector3.one;

        if (isChoice)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.Play("bubble_pop1", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);
            shine.SetActive(true);
        }
        else
            shine.SetActive(false);

        // The bubble shrink is not awaited, so the particle and explosion start while it is still
        // shrinking.
        HOTween.To(bubble.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0, 0, 0)));
        yield return new WaitForSeconds(0.05f);

        matchParticle.Play();

        matchAnimator.gameObject.SetActive(true);
        matchAnimator.AnimationName = "explosion";

        yield return new WaitForSeconds(0.15f);

        Sequence seq = new Sequence();
        // Both tweens are inserted at time 0, so the cover shrinks and fades to 0.3 alpha together
        // over 0.11 s.
        seq.Insert(0, HOTween.To(cover.transform, 0.11f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f))));
        seq.Insert(0, HOTween.To(cover, 0.11f, new TweenParms().Prop("color", new Color(1.0f, 1.0f, 1.0f, 0.3f))));
        seq.Play();

        yield return new WaitForSeconds(0.11f);

        Vector3 size = Vector3.one;

        // The picked cell's icon ends at 1.35 scale and the others at 0.8, which makes the winner
        // stand out.
        if (isChoice)
            size *= 1.35f;
        else
            size *= 0.8f;

        HOTween.To(icon.gameObject.transform, 0.1f, new TweenParms().Prop("localScale", size));
        
        // Counting the waits, the whole reveal takes about 0.41 s.
        yield return new WaitForSeconds(0.1f);
    }
}
