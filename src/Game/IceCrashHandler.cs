using System.Collections;
using UnityEngine;

// Ice shattering on a thawed bubble. The bubble stays, so the effect removes itself.
public class IceCrashHandler : MonoBehaviour, IHandlerBase, IWidget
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
