using System.Collections;
using UnityEngine;

// Burst on a bubble hit by lightning; removes itself after the clip.
public class LightningHandler : MonoBehaviour, IHandlerBase, IWidget
{
	public tk2dSpriteAnimator animator;

	public void DoDataExchange()
	{
	}

	public void Play()
	{
		StartCoroutine(StartAnimation());
	}

	private IEnumerator StartAnimation()
	{
		animator.Play();
		yield return new WaitForSeconds(0.5f);
		Object.Destroy(base.gameObject);
	}
}
