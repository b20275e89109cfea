/*
 * Shows a short-lived combo score label: SetData sets the text and starts the animation, and the
 * object destroys itself once the animation ends.
 */
using UnityEngine;
using Holoville.HOTween;
using UnityEngine.UI;

public class BubbleComboScoreHandler : MonoBehaviour, IHandlerBase, IWidget 
{
	public TMPro.TextMeshPro text;
	
	public void SetData(string message)
	{
		text.text = message;

		DoDataExchange();
	}

   	public void DoDataExchange()
   	{	
	   	gameObject.transform.localScale = new Vector3(0.5f,0.5f,0.5f);

		var seq = new Sequence(new SequenceParms()
			.OnComplete(delegate() { Destroy(gameObject); }));

		// Scale pops from 0.5 up to 1.2, with overshoot, by 0.15 s, then settles to 1 by 0.3 s.
		seq.Insert(0.0f, HOTween.To(gameObject.transform, 0.15f, new TweenParms().Prop("localScale",Vector3.one*1.2f).Ease(EaseType.EaseOutBack)));
		seq.Insert(0.15f, HOTween.To(gameObject.transform, 0.15f, new TweenParms().Prop("localScale",Vector3.one)));

		// The target is read when the sequence is built, so the label rises 0.5 units above where
		// it stood at that moment.
		seq.Insert(0.3f, HOTween.To(gameObject.transform, 0.3f, new TweenParms().Prop("position",gameObject.transform.position+Vector3.up*0.5f)));
		seq.Insert(0.3f, HOTween.To(text, 0.3f, new TweenParms().Prop("color",new Color(1f,1f,1f,0f))));
		seq.Play();
   	}
}
