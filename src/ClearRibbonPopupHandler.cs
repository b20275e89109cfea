/*
 * Plays the short CLEAR ribbon banner. OnEnterPopup ignores its parameter and starts two
 * coroutines that run side by side. One fires each star particle system 0.2 s apart with a
 * firework sound. The other slides the background and CLEAR text in from the right, holds them,
 * slides them out to the left and then closes the popup itself.
 */
using UnityEngine;
using System.Collections;
using PriveLio.View;
using Holoville.HOTween;

public class ClearRibbonPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {
	[SerializeField]
	Camera cam;

	[SerializeField]
	GameObject curtain;

	public tk2dSprite bg;
	public tk2dSprite clear;

	public Spine.Unity.SkeletonAnimation bubbleAnimator;
	public LineParticle lineParticle;

	public ParticleSystem[] stars;	
	
	public void DoDataExchange () {
	}


	public void OnEnterPopup ( object param ) {
		StartCoroutine(CoClearRibbonPopupAnimation());

		StartCoroutine(CoClearRibbonParticleAnimation());
	}


	public void OnLeavePopup() {
	}
	
	IEnumerator CoClearRibbonParticleAnimation() {
		for ( int i = 0 ; i < stars.Length ; i++ ) {
			// Sound names cycle through three variants: entries 0, 1, 2, 3 play clear_fireworks1,
			// 2, 3, 1.
			stars[i].Play();
			// 사운드 넣기
			SingletonMonoBehaviour<SoundManager>.Instance.Play("clear_fireworks" + (i%3+1), SingletonMonoBehaviour<Director>.Instance.volumeRate);
			
			yield return new WaitForSeconds(0.2f);
		}
	}
	
	
	IEnumerator CoClearRibbonPopupAnimation() {
		// The bubble animation plays once, without looping.
		bubbleAnimator.state.SetAnimation(0, "animation", false);
		
		// Start state: bg sits 15 units right and fully transparent. CLEAR is squashed to zero
		// height at about half alpha (125 of 255) and offset 1 unit along -z.
		bg.transform.localPosition = Vector3.right * 15f;
		bg.transform.localScale = new Vector3(1f, 1f, 1f);
		clear.transform.localScale = new Vector3(1f, 0f, 1f);
		bg.color = new Color32(255, 255, 255, 0);
		clear.color = new Color32(255, 255, 255, 125);
		clear.transform.localPosition = Vector3.right * 15f + Vector3.back * 1f;
		
		HOTween.To(bg.transform, 0.4f, new TweenParms().Prop("localPosition", Vector3.zero));
		HOTween.To(bg, 0.4f, new TweenParms().Prop("color", new Color(1f,1f,1f,1f)));
		HOTween.To(bg.transform, 0.4f, new TweenParms().Prop("localScale", Vector3.one));
		// Each line particle is made transparent, then faded in together with bg.
		for ( int i = 0 ; i < lineParticle.particleList.Count ; i++ ) {
			lineParticle.particleList[i].color = new Color32(255, 255, 255, 0);
			HOTween.To(lineParticle.particleList[i], 0.4f, new TweenParms().Prop("color", new Color(1f,1f,1f,1f)));
		}
		
		yield return new WaitForSeconds(0.2f);
		
		// CLEAR enters 0.2 s after bg with an overshooting ease, then both are held for 0.8 s.
		HOTween.To(clear.transform, 0.3f, new TweenParms().Prop("localPosition", Vector3.zero + Vector3.back * 1f).Ease(EaseType.EaseOutBack, 1f));
		HOTween.To(clear.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one));
		HOTween.To(clear, 0.3f, new TweenParms().Prop("color", new Color(1f,1f,1f,1f)));
		
		yield return new WaitForSeconds(0.8f);
		
		HOTween.To(bg.transform, 0.3f, new TweenParms().Prop("localPosition", Vector3.left * 15f));
		HOTween.To(bg, 0.3f, new TweenParms().Prop("color", new Color(1f,1f,1f,0f)));
		HOTween.To(bg.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1f, 0f, 1f)));
		for ( int i = 0 ; i < lineParticle.particleList.Count ; i++ ) {
			HOTween.To(lineParticle.particleList[i], 0.3f, new TweenParms().Prop("color", new Color(1f,1f,1f,0f)));
		}
		
		// CLEAR leaves 0.05 s after bg, so the background starts moving first.
		yield return new WaitForSeconds(0.05f);
		
		HOTween.To(clear.transform, 0.2f, new TweenParms().Prop("localPosition", Vector3.left * 15f + Vector3.back * 1f));
		HOTween.To(clear.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1f, 0f, 1f)));
		HOTween.To(clear, 0.2f, new TweenParms().Prop("color", new Color(1f,1f,1f,0f)));

		// This wait lets the exit tweens finish. The popup closes itself about 1.75 s after
		// opening, so no button is needed.
		yield return new WaitForSeconds(0.7f);
		
		Scene.ClosePopup("ClearRibbonPopup");
	}
}
