/*
 * Spins the object while it is enabled and fades two arrow sprites in and out on a loop. Update
 * waits about one second, then StartShine fades the arrows in over 1 s and out from 5 s, and its
 * completion resets the timer so the wait starts again. StartAnimation begins that loop, and
 * StopAnimation halts it and fades the arrows out.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class ChangeShine : MonoBehaviour
{
	public tk2dSprite arrow1;
	public tk2dSprite arrow2;

	private float time;
	public bool isAnimation;
	void OnEnable()
	{
		StartCoroutine("CoAnimateShine");
		arrow1.color = new Color(1, 1, 1, 0);
		arrow2.color = new Color(1, 1, 1, 0);
		StopShine();
	}

	void OnDisable()
	{
		StopCoroutine("CoAnimateShine");
	}

	void Update()
	{
		// While isAnimation is true, a shine is playing or the loop is stopped, so time only
		// advances while it is false.
		if(false == isAnimation && time <= 1f)
		{
			time += Time.deltaTime;
		}else if(false == isAnimation)
		{
			StartShine();
			isAnimation = true;
		}
	}

	public void StartAnimation()
	{
		time = 0f;

		isAnimation = false;
	}

	public void StopAnimation()
	{
		isAnimation = true;

		StopShine();
	}

	void StartShine()
	{
		// Both StartShine and StopShine kill by the same instance id, so each one ends the other's
		// arrow sequence before starting its own.
		HOTween.Kill(GetInstanceID().ToString());
		Sequence seq = new Sequence(new SequenceParms().Id(GetInstanceID().ToString()).OnComplete(()=>{ time = 0f; isAnimation = false;}));
		seq.Insert(0f, HOTween.To(arrow1, 1f, new TweenParms().Prop("color", new Color(1, 1, 1, 1f)).Ease(EaseType.Linear)));
		
		seq.Insert(0f, HOTween.To(arrow2, 1f, new TweenParms().Prop("color", new Color(1, 1, 1, 1f)).Ease(EaseType.Linear)));

		seq.Insert(5f, HOTween.To(arrow1, 1f, new TweenParms().Prop("color", new Color(1, 1, 1, 0f)).Ease(EaseType.Linear)));

		seq.Insert(5f, HOTween.To(arrow2, 1f, new TweenParms().Prop("color", new Color(1, 1, 1, 0f)).Ease(EaseType.Linear)));

		seq.Play();
	}

	void StopShine()
	{
		HOTween.Kill(GetInstanceID().ToString());
		Sequence seq = new Sequence(new SequenceParms().Id(GetInstanceID().ToString()).OnComplete(()=>{time = 0f;}));
		seq.Insert(0f, HOTween.To(arrow1, 1f, new TweenParms().Prop("color", new Color(1, 1, 1, 0f)).Ease(EaseType.Linear)));
		
		seq.Insert(0f, HOTween.To(arrow2, 1f, new TweenParms().Prop("color", new Color(1, 1, 1, 0f)).Ease(EaseType.Linear)));

		seq.Play();
	}

	IEnumerator CoAnimateShine()
	{
		float animateSec = 2f;
		while(true)
		{
			// Each pass turns the object a further -180 degrees about z over 2 s, relative to its
			// current rotation, and waits for that turn to finish before the next.
			if(!this.gameObject.activeSelf) break;

			TweenParms parms = new TweenParms();
			parms.Prop("localRotation", new PlugQuaternion(new Vector3(0, 0, -180), EaseType.Linear, true).Beyond360());
			yield return StartCoroutine(HOTween.To(transform, animateSec, parms).WaitForCompletion());

		}
	}

	
}
