using UnityEngine;

// Pop burst on a matched bubble. It is a child of the bubble and goes when the bubble is destroyed.
public class MatchAnimationHandler : MonoBehaviour, IHandlerBase, IWidget
{
	public tk2dSpriteAnimator animator;

	public void DoDataExchange()
	{
	}

	public void StartAnimation()
	{
		animator.Play();
	}
}
