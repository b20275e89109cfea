/*
 * Plays a gate arrival effect. Init stops the particles, kills any tween sequence filed under this
 * object's instance ID and hides the gate. StartAnimation runs a one-second sequence under that
 * same ID, scaling the gate to 1.2 while fading it in and then out, then invokes the callback.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class ArriveAnimation : MonoBehaviour
{
	public tk2dSprite gate;
	
	public ParticleSystem particle;
	
	public void Init()
	{
		particle.Stop();
		HOTween.Kill(GetInstanceID().ToString());		
		gate.transform.localScale = Vector3.zero;
		gate.color = new Color(1f, 1f, 1f, 0f);		
	}
	
	public void StartAnimation(Action end)
	{
		SoundManager.Instance.Play("common_openlevel", Director.Instance.volumeRate);
		particle.Play();
		
		float time = 1f;
		
		Sequence seq = new Sequence(new SequenceParms().Id(GetInstanceID().ToString()).OnComplete(()=>{
			if(end != null) end();
		}));
		
		seq.Insert(0f, HOTween.To(gate.gameObject.transform, time, new TweenParms()
			.Prop("localScale", new Vector3(1.2f, 1.2f, 1f))));	

		seq.Insert(0f, HOTween.To(gate, time/2f, new TweenParms()
			.Prop("color", new Color(1f, 1f, 1f, 1f))));
		
		seq.Insert(time/2f, HOTween.To(gate, time/2f, new TweenParms()
			.Prop("color", new Color(1f, 1f, 1f, 0f))));

		
		seq.Play();
	}
	
}
