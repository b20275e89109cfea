/*
 * Drives a combo gauge that slides between x = -0.7 (hidden) and x = 0.7 (shown). For a combo of 3
 * to 5 with isMinLevel, SetGauge raises it: it fills the bar, may pulse it and pops a combo
 * caption. For any other call it drains and hides it. ClearGauge hides it without draining, and
 * InitGauge resets it at once. Each path completes running tweens on the bar, the gauge root and
 * the caption before starting new ones.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Data;
using MiniJSON;


public class ComboProgress:MonoBehaviour{

	public GameObject gaugeRoot;
	public tk2dProgress gaugeImg;
	public BubbleHandler gaugeItem;
	public AnimateScaleUpAndDown gaugeAnimation;

	public GameObject comboRoot;
	public tk2dSprite comboSprite;

	/// <summary>
	/// Fill per combo count, indexed by popCombo - 1: a combo of 3 gives 41.6, 4 gives 54.7 and 5
	/// fills the bar. The second entry also serves as the drain-sound threshold.
	/// </summary>
	float[] gaugePercents = new float[]{16.7f, 29.2f, 41.6f, 54.7f, 100f};


	void OnEnable(){
		Vector3 pos = gaugeRoot.transform.localPosition;
		pos.x = -0.7f;
		gaugeRoot.transform.localPosition = pos;
	}

	public void InitGauge(){

		
		Vector3 pos = gaugeRoot.transform.localPosition;
		pos.x = -0.7f;
		gaugeRoot.transform.localPosition = pos;

		gaugeRoot.SetActive(false);
		gaugeItem.gameObject.SetActive(false);
		gaugeImg.Percent = 0f;
		comboSprite.color = new Color(1f, 1f, 1f, 0f);;
	}

	public void SetGauge(int popCombo, Data.Bubble bubbleInfo, bool isMinLevel){

		if(popCombo > 2 && popCombo < 6 && isMinLevel){

			// Ends in-flight tweens first, such as a pending drain whose completion would
			// deactivate the gauge, before a new rise starts. The drain goes first, so the slide-off
			// it starts is ended with the gauge's own tweens.
			HOTween.Complete(gaugeImg);
			HOTween.Complete(gaugeRoot.transform);
			HOTween.Complete(comboRoot.transform);

			gaugeRoot.transform.localScale = Vector3.one;

			comboSprite.spriteName = string.Format("txt_combo{0}", popCombo);

			gaugeRoot.SetActive(true);

			// A combo of 4 or more pulses the gauge. A combo of 5 also shows a bonus item built
			// from the popped bubble's t and c, with x and y set to -1000, and scales it up from
			// zero.
			if (popCombo >= 4){
				gaugeAnimation.StartAnimation();
				if(popCombo >= 5){

					SingletonMonoBehaviour<SoundManager>.Instance.Play("combo_bonusget", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1f, false);

					//create item images
					Data.Bubble data = new Data.Bubble();
					data.x = -1000;
					data.y = -1000;
					data.t = bubbleInfo.t;
					data.c = bubbleInfo.c;

					gaugeItem.gameObject.SetActive(true); 
					gaugeItem.SetData(data, false);
					gaugeItem.transform.localScale = Vector3.zero;
					HOTween.To(gaugeItem.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one));
				}
				else{
					SingletonMonoBehaviour<SoundManager>.Instance.Play("combo_gaugeup", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1f, false);
				}
			}
			else{
				SingletonMonoBehaviour<SoundManager>.Instance.Play("combo_gaugeup", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1f, false);
				gaugeItem.gameObject.SetActive(false);
			}

			Vector3 gaugePos = gaugeRoot.transform.localPosition;
			gaugePos.x = 0.7f;
			HOTween.To(gaugeRoot.transform, 0.3f, new TweenParms().Prop("localPosition", gaugePos));

			HOTween.To(gaugeImg, 0.3f, new TweenParms().Prop("Percent", gaugePercents[popCombo-1]));

			comboRoot.transform.localScale = Vector3.zero;

			comboSprite.color = new Color(1f, 1f, 1f, 0f);
			
			// The caption scales in over 0.1 s, grows to 2.5x from 0.8 s and fades from 0.9 s; on
			// completion its scale is set back to zero.
			Sequence seq = new Sequence(new SequenceParms().Id(comboRoot.GetInstanceID().ToString()).OnComplete(()=>{comboRoot.transform.localScale = Vector3.zero;}));
			seq.Insert(0,HOTween.To(comboRoot.transform, 0.1f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack) ));
			seq.Insert(0,HOTween.To(comboSprite, 0.1f, new TweenParms().Prop("color", new Color(1f,  1f,  1f, 1f)) ));
			
			seq.Insert(0.8f,HOTween.To(comboRoot.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one*2.5f).Ease(EaseType.EaseInBack) ));

			seq.Insert(0.9f,HOTween.To(comboSprite, 0.2f, new TweenParms().Prop("color", new Color(1f,  1f,  1f, 0f)) ));
			
			seq.Play();

			//restore comboRoot
			HOTween.To(comboRoot.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one) );

		}
		else{
			HOTween.Complete(gaugeRoot.transform);
			HOTween.Complete(gaugeImg);
			HOTween.Complete(comboRoot.transform);

			comboRoot.transform.localScale = Vector3.zero;

			gaugeAnimation.StopAnimation();
			
			// Plays the drain sound only for a fill strictly between 29.2 and 100, which means
			// after a combo of 3 or 4 but not after a full bar. The Complete above makes Percent
			// hold a fill's target rather than a mid-tween value.
			if(gaugePercents[1] < gaugeImg.Percent && gaugeImg.Percent < 100f)
			{
				SingletonMonoBehaviour<SoundManager>.Instance.Play("combo_gaugedown", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1f, false);
			}

			// Drains the bar over 0.3 s, then slides the gauge off over 0.3 s, and only after that
			// deactivates it together with its item.
			HOTween.To(gaugeImg, 0.3f, new TweenParms().Prop("Percent", 0f).OnComplete(()=>{
				Vector3 pos = gaugeRoot.transform.localPosition;
				pos.x = -0.7f;
				HOTween.To(gaugeRoot.transform, 0.3f, new TweenParms().Prop("localPosition", pos).OnComplete(()=>{
					gaugeRoot.SetActive(false);
					gaugeItem.gameObject.SetActive(false);
				}));
			}));

		}
	}

	/// <summary>
	/// Hides the gauge as the drain path does, but leaves Percent where it is and plays no sound;
	/// InitGauge is what sets the bar back to zero.
	/// </summary>
	public void ClearGauge(){

		HOTween.To(comboRoot.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one));

		HOTween.Complete(gaugeRoot.transform);
		HOTween.Complete(gaugeImg);
		HOTween.Complete(comboRoot.transform);
		
		comboRoot.transform.localScale = Vector3.zero;
		
		gaugeAnimation.StopAnimation();

		Vector3 pos = gaugeRoot.transform.localPosition;
		pos.x = -0.7f;
		HOTween.To(gaugeRoot.transform, 0.3f, new TweenParms().Prop("localPosition", pos).OnComplete(()=>{
			gaugeRoot.SetActive(false);
			gaugeItem.gameObject.SetActive(false);
		}));
	}
}
