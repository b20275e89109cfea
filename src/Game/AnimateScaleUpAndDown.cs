using Holoville.HOTween;
using UnityEngine;

// Endless scale pulse, stopped and reset to scale one by StopAnimation.
public class AnimateScaleUpAndDown : MonoBehaviour
{
	private Sequence seq;

	public void StartAnimation()
	{
		StopAnimation();
		seq = new Sequence(new SequenceParms().Loops(-1, LoopType.Yoyo));
		seq.Insert(0f, HOTween.To(base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one * 1.1f)));
		seq.Play();
	}

	public void StopAnimation()
	{
		if (seq != null)
		{
			seq.Kill();
			seq = null;
		}
		base.transform.localScale = Vector3.one;
	}
}
