using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace PriveLio
{
	public static class GameObjectExtensions
	{
		// Fades every sprite on the object and its children to alpha 0.
		public static void FadeOut(this GameObject go, float sec)
		{
			foreach (tk2dSprite sprite in go.GetComponentsInChildren<tk2dSprite>())
			{
				Color color = sprite.color;
				color.a = 0f;
				HOTween.To(sprite, sec, new TweenParms().Prop("color", color));
			}
		}

		// Grows the object from nothing to scale one.
		public static Tweener Popup(this GameObject go, float sec)
		{
			go.transform.localScale = Vector3.zero;
			return HOTween.To(go.transform, sec, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
		}

		// Hops the object up by height and back, count times, sec per hop.
		public static Tweener Bounce(this GameObject go, float sec, int count, float height)
		{
			Vector3 position = go.transform.localPosition;
			Vector3[] path = new Vector3[count * 2];
			for (int i = 0; i < count; i++)
			{
				path[i * 2] = position + Vector3.up * height;
				path[i * 2 + 1] = position;
			}
			return HOTween.To(go.transform, sec * count, new TweenParms().Prop("localPosition", new PlugVector3Path(path, PathType.Curved)));
		}

		// Rocks the object around z by up to angle degrees each way and ends upright.
		public static Tweener ShakeRot(this GameObject go, float sec, float angle)
		{
			Vector3[] path =
			{
				new Vector3(0f, 0f, angle),
				new Vector3(0f, 0f, -angle),
				new Vector3(0f, 0f, angle / 2f),
				new Vector3(0f, 0f, -angle / 2f),
				Vector3.zero
			};
			return HOTween.To(go.transform, sec, new TweenParms().Prop("localEulerAngles", new PlugVector3Path(path, PathType.Curved)));
		}
	}
}
