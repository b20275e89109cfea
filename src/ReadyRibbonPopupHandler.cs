/*
 * Plays a timed "ready" banner. On entry a coroutine slides the ribbon background and the ready
 * sprite in from the right, holds them, slides them out to the left and then closes this popup
 * itself. All timing lives in the coroutine, so OnLeavePopup has nothing to do and no input is
 * needed.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using Holoville.HOTween;

public class ReadyRibbonPopupHandler : MonoBehaviour, IHandlerBase,IPopupWnd {

	[SerializeField] Camera cam;
	[SerializeField] GameObject curtain;

	public tk2dSprite bg;
	public tk2dSprite ready;

	public LineParticle lineParticle;
	public SkeletonAnimation bubbleAnimator;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		// param is ignored; the coroutine runs on this MonoBehaviour, so deactivating it stops the
		// sequence before the popup closes itself.
		StartCoroutine (CoReadyRibbonPopupAnimation ());
	}

	public void OnLeavePopup()
	{
	}

	IEnumerator CoReadyRibbonPopupAnimation()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play("play_ready", SingletonMonoBehaviour<Director>.Instance.volumeRate);

		bubbleAnimator.state.SetAnimation (0, "animation", false);

		// Start state: bg sits 15 units right and fully transparent, and ready sits 15 right at
		// zero height and half alpha, offset one unit on -z, which every tween keeps.
		bg.transform.localPosition = Vector3.right * 15f;
		bg.transform.localScale = new Vector3 (1, 1, 1);

		ready.transform.localScale = new Vector3 (1, 0, 1);

		bg.color = new Color32 (255, 255, 255, 0);
		ready.color = new Color32 (255, 255, 255, 125);

		ready.transform.localPosition = Vector3.right * 15f + Vector3.back * 1f;

		//등장
		HOTween.To (bg.transform, 0.4f, new TweenParms().Prop ("localPosition", Vector3.zero));
		HOTween.To (bg, 0.4f, new TweenParms().Prop ("color", new Color (1f, 1f, 1f, 1f)));
		HOTween.To (bg.transform, 0.4f, new TweenParms().Prop ("localScale", Vector3.one));

		for(int i =0; i < lineParticle.particleList.Count;i++){
			lineParticle.particleList[i].color = new Color32 (255, 255, 255, 0);
			HOTween.To (lineParticle.particleList[i], 0.4f, new TweenParms().Prop ("color", new Color (1f, 1f, 1f, 1f)));
		}
		// ready starts 0.2 s after the ribbon and takes 0.3 s, so both are fully in at about 0.5
		// s.
		yield return new WaitForSeconds(0.2f);

		HOTween.To (ready.transform, 0.3f, new TweenParms().Prop ("localPosition", Vector3.zero + Vector3.back * 1f).Ease(EaseType.EaseOutBack));
		HOTween.To (ready.transform, 0.3f, new TweenParms().Prop ("localScale", Vector3.one));
		HOTween.To (ready, 0.3f, new TweenParms().Prop ("color", new Color (1f, 1f, 1f, 1f)));

		// The exit begins 0.8 s after ready started moving, about 1.0 s into the sequence.
		yield return new WaitForSeconds(0.8f);


		//역재생
		HOTween.To (bg.transform, 0.3f, new TweenParms().Prop ("localPosition", Vector3.left * 15f));
		HOTween.To (bg, 0.3f, new TweenParms().Prop ("color", new Color (1f, 1f, 1f, 0f)));
		HOTween.To (bg.transform, 0.3f, new TweenParms().Prop ("localScale", new Vector3(1, 0, 1)));

		for(int i =0; i < lineParticle.particleList.Count;i++){
			HOTween.To (lineParticle.particleList[i], 0.3f, new TweenParms().Prop ("color", new Color (1f, 1f, 1f, 0f)));
		}

		// ready leaves 0.05 s after the ribbon and takes 0.2 s, so it ends at 0.25 s, before the
		// ribbon's 0.3 s.
		yield return new WaitForSeconds(0.05f);

		HOTween.To (ready.transform, 0.2f, new TweenParms().Prop ("localPosition", Vector3.left * 15f + Vector3.back * 1f));
		HOTween.To (ready.transform, 0.2f, new TweenParms().Prop ("localScale", new Vector3(1, 0, 1)));
		HOTween.To (ready, 0.2f, new TweenParms().Prop ("color", new Color (1f, 1f, 1f, 0f)));

		// Closing comes 0.35 s after the exit began, once both exit tweens are done.
		yield return new WaitForSeconds(0.3f);

		Scene.ClosePopup("ReadyRibbonPopup", null);
	}

}
