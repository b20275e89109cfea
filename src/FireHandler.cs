/*
 * Plays its sprite animation, then destroys its game object after a fixed 0.8 seconds, whatever
 * the animation's length.
 */
using System.Collections;
using PriveLio;
using UnityEngine;

public class FireHandler : MonoBehaviour, IHandlerBase, IWidget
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
		yield return new WaitForSeconds(0.8f);
		Object.Destroy(base.gameObject);
	}
}
