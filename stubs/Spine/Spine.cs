// Stand-in for Spine (skeletal animation runtime): remembers the current animation name, plays nothing.
using UnityEngine;

namespace Spine
{
	public class AnimationState
	{
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
		/// <summary>
		/// Never raised in this stub; Spine fires it each time an animation finishes a loop.
		/// </summary>
		public event CompleteDelegate Complete;

		internal string current;

		public void SetAnimation(int trackIndex, string animationName, bool loop)
		{
			current = animationName;
		}
	}
}

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		public Spine.AnimationState state = new Spine.AnimationState();
		public bool loop;

		public string AnimationName
		{
			get { return state.current; }
			set { state.SetAnimation(0, value, loop); }
		}

		public virtual void Initialize(bool overwrite) {}
	}
}
