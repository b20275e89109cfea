using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using UnityEngine;

// Spark that runs up the firecracker's cells (grid-local positions, its own cell first), then goes.
public class FirecrackerHandler : MonoBehaviour, IHandlerBase, IWidget
{
	public tk2dSpriteAnimator animator;

	public void DoDataExchange()
	{
	}

	public void Play(List<Vector3> positions)
	{
		animator.Play();
		Vector3[] path = new Vector3[positions.Count];
		for (int i = 0; i < path.Length; i++)
		{
			path[i] = positions[i] + Vector3.back * 20f;
		}
		// 0.1 s per row, as the firecracker pops its cells.
		HOTween.To(base.transform, 0.1f * path.Length, new TweenParms().Prop("localPosition", new PlugVector3Path(path, PathType.Curved)).Ease(EaseType.Linear).OnComplete(() => Object.Destroy(gameObject)));
	}
}
