using System.Collections;
using UnityEngine;

// Beam across the whole row of a lightning bubble; removes itself after the clip.
public class LightningFullHandler : MonoBehaviour, IHandlerBase, IWidget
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
