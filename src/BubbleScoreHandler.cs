/*
 * Shows a score as a short popup. It starts at half scale, overshoots to 1.2× in 0.15 s, settles
 * to 1× and then rises 0.5 units while the text fades out, and destroys itself after 0.6 s.
 * DoDataExchange reads the current position, so callers must place the object before SetData.
 */
using PriveLio;
using Holoville.HOTween;
using TMPro;
using UnityEngine;

public class BubbleScoreHandler : MonoBehaviour, IHandlerBase, IWidget
{
	public TextMeshPro text;

	public void SetData(string message)
	{
		text.text = message;
		DoDataExchange();
	}

	public void DoDataExchange()
	{
		base.gameObject.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		Sequence sequence = new Sequence(new SequenceParms().OnComplete(delegate
		{
			Object.Destroy(base.gameObject);
		}));
		sequence.Insert(0f, HOTween.To(base.gameObject.transform, 0.15f, new TweenParms().Prop("localScale", Vector3.one * 1.2f).Ease(EaseType.EaseOutBack)));
		sequence.Insert(0.15f, HOTween.To(base.gameObject.transform, 0.15f, new TweenParms().Prop("localScale", Vector3.one)));
		sequence.Insert(0.3f, HOTween.To(base.gameObject.transform, 0.3f, new TweenParms().Prop("position", base.gameObject.transform.position + Vector3.up * 0.5f)));
		sequence.Insert(0.3f, HOTween.To(text, 0.3f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f))));
		sequence.Play();
	}
}
