using System.Collections;
using Holoville.HOTween;
using UnityEngine;

namespace CommonBehaviour
{
	// A rescued baby: flies from its bubble to the landing spot beside the bunny and waits there,
	// cheering when another baby is saved and for good once the level is clear.
	public class LandingBabyHandler : MonoBehaviour, IHandlerBase, IWidget
	{
		public Spine.Unity.SkeletonAnimation babyAnimator;

		private bool isClear;

		public bool IsClear
		{
			set
			{
				isClear = value;
				if (isClear)
					SetAnimation("happy", true);
			}
		}

		public void DoDataExchange()
		{
		}

		// Already parented under babyPosition; lands at a random spot on it.
		public void Play(GameObject babyPosition)
		{
			SetAnimation("idle", true);
			HOTween.To(base.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(Random.Range(-1f, 1f), 0f, -1f)).Ease(EaseType.EaseOutQuad));
		}

		public IEnumerator CoHappy()
		{
			SetAnimation("happy", false);
			yield return new WaitForSeconds(1f);
			if (!isClear)
				SetAnimation("idle", true);
		}

		private void SetAnimation(string name, bool loop)
		{
			babyAnimator.loop = loop;
			babyAnimator.AnimationName = name;
		}
	}
}
