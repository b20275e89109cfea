/*
 * Plays a timed banner animation that closes its own popup, with no input from the player. The
 * popup plays a sound and starts the coroutine. The coroutine sends a background bar and a "ready"
 * sprite in from the right, holds them, sweeps them out to the left and then calls ClosePopup. The
 * line particles fade in and out together with the background.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Spine.Unity;

public class MoveLeftRibbonPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject curtain;
    public tk2dSprite bg;
    public tk2dSprite ready;

    public SkeletonAnimation bubbleAnimator;
    public LineParticle lineParticle;

    public void DoDataExchange()
    {

    }

    public void OnEnterPopup(object param)
    {
        SoundManager.Instance.Play("play_10move", Director.Instance.volumeRate);
        StartCoroutine(CoMoveLeftRibbonPopupAnimation());
    }

    public void OnLeavePopup()
    {
        
    }

    IEnumerator CoMoveLeftRibbonPopupAnimation()
    {
        // The Spine animation is played once on track 0 at the same time as the tweens.
        bubbleAnimator.state.SetAnimation(0, "animation", false);

        // The start state sets both sprites 15 units right of centre. The background is invisible,
        // the ready sprite is half transparent and squashed to zero height, and the ready sprite
        // keeps its z offset of one unit back in every tween.
        bg.transform.localPosition = Vector3.right * 15;
        bg.transform.localScale = new Vector3(1, 1, 1);
        ready.transform.localScale = new Vector3(1, 0, 1);
        bg.color = new Color32(255, 255, 255, 0);
        ready.color = new Color32(255, 255, 255, 125);
        ready.transform.localPosition = Vector3.right * 15 + Vector3.back * 1;
        HOTween.To(bg.transform, 0.4f, new TweenParms().Prop("localPosition", Vector3.zero));
        HOTween.To(bg, 0.4f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)));
        HOTween.To(bg.transform, 0.4f, new TweenParms().Prop("localScale", Vector3.one));

        for (int i = 0; i < lineParticle.particleList.Count; i++)
        {
            lineParticle.particleList[i].color = new Color32(255, 255, 255, 0);
            HOTween.To(lineParticle.particleList[i], 0.4f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)));
        }

        // Timeline: the background arrives within 0.4 s, the ready sprite starts at 0.2 s with an
        // overshooting ease, and both hold until 1.0 s.
        yield return new WaitForSeconds(0.2f);
        HOTween.To(ready.transform, 0.3f, new TweenParms().Prop("localPosition", Vector3.zero + Vector3.back * 1).Ease(EaseType.EaseOutBack));
        HOTween.To(ready.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one));
        HOTween.To(ready, 0.3f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)));
        yield return new WaitForSeconds(0.8f);

        // From 1.0 s the background slides to x = -15, fades out and flattens. The ready sprite
        // follows 0.05 s later with a 0.2 s tween.
        HOTween.To(bg.transform, 0.3f, new TweenParms().Prop("localPosition", Vector3.left * 15));
        HOTween.To(bg, 0.3f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)));
        HOTween.To(bg.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1, 0, 1)));

        for (int i = 0; i < lineParticle.particleList.Count; i++)
        {
            HOTween.To(lineParticle.particleList[i], 0.3f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)));
        }

        yield return new WaitForSeconds(0.05f);
        HOTween.To(ready.transform, 0.2f, new TweenParms().Prop("localPosition", Vector3.left * 15 + Vector3.back * 1));
        HOTween.To(ready.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1, 0, 1)));
        HOTween.To(ready, 0.2f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)));

        // The popup closes at about 1.35 s, after the ready sprite's 0.2 s exit tween has
        // finished.
        yield return new WaitForSeconds(0.3f);
        Scene.ClosePopup("MoveLeftRibbonPopup");
    }
}
