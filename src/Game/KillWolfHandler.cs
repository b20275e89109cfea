using System.Collections;
using UnityEngine;

// Burst where a dropped wolf pops; removes itself after the clip.
public class KillWolfHandler : MonoBehaviour, IHandlerBase, IWidget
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
		yield return new WaitForSeconds(1f);
		Object.Destroy(base.gameObject);
	}
}
