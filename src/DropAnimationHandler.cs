/*
 * Starts its assigned sprite animator on request. DoDataExchange does nothing.
 */
using PriveLio;
using UnityEngine;

public class DropAnimationHandler : MonoBehaviour, IHandlerBase, IWidget
{
	public tk2dSpriteAnimator animator;

	public void StartAnimation()
	{
		animator.Play();
	}

	public void DoDataExchange()
	{
	}
}
