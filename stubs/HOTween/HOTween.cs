// Stand-in for HOTween (tween library): tweens, sequences and parameters, run on the engine's game clock by Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
	}
}

namespace Holoville.HOTween
{
	/// <summary>
	/// Only seven ease types exist in this stub; the HOTween library also defines others, such as
	/// EaseInQuad and EaseInOutQuad.
	/// </summary>
	public enum EaseType { Linear, EaseInSine, EaseInOutSine, EaseOutQuad, EaseInBack, EaseOutBack, EaseOutBounce }
	/// <summary>
	/// This stub lacks the library's Incremental loop type.
	/// </summary>
	public enum LoopType { Restart, Yoyo }
	/// <summary>
	/// PlugVector3Path in this stub ignores the path type and moves along straight segments,
	/// whereas HOTween's Curved path is a smooth curve through the points.
	/// </summary>
	public enum PathType { Curved }

	public interface IHOTweenComponent {}

	public static class HOTween
	{
		static readonly List<ABSTweenComponent> tweens = new List<ABSTweenComponent>();

		internal static void Add(ABSTweenComponent t) { tweens.Add(t); }
		internal static void Remove(ABSTweenComponent t) { t.dead = true; tweens.Remove(t); }

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms) { return new Tweener(p_target, p_duration, p_parms, false); }
		public static Tweener From(object p_target, float p_duration, TweenParms p_parms) { return new Tweener(p_target, p_duration, p_parms, true); }

		/// <summary>
		/// Tweens move only when something calls Step with a time delta; the library instead
		/// advances them itself every frame.
		/// </summary>
		public static void Step(float dt)
		{
			foreach (var t in tweens.ToArray()) {
				if (t.dead || t.paused)
					continue;
				if (t.TargetGone) {
					Remove(t);
					continue;
				}
				t.elapsed += dt;
				try {
					if (t.loops >= 0 && t.elapsed >= t.Full - 1e-5f)
						t.Finish();
					else
						t.Goto(t.elapsed);
				}
				catch (Exception e) {
					Engine.Report(e);
				}
			}
		}

		public static void Kill()
		{
			foreach (var t in tweens)
				t.dead = true;
			tweens.Clear();
		}

		public static int Kill(string p_id) { return Each(t => t.id == p_id, t => Remove(t)); }
		public static int Complete(string p_id) { return Each(t => t.id == p_id && t.loops >= 0, t => t.Finish()); }
		// A sequence that tweens the target is completed whole.
		public static int Complete(object p_target) { return Each(t => t.Tweens(p_target) && t.loops >= 0, t => t.Finish()); }

		static int Each(Predicate<ABSTweenComponent> match, Action<ABSTweenComponent> act)
		{
			int n = 0;
			foreach (var t in tweens.ToArray())
				if (!t.dead && match(t)) {
					act(t);
					n++;
				}
			return n;
		}
	}

	public abstract class ABSTweenComponent : IHOTweenComponent
	{
		internal string id;
		internal TweenDelegate.TweenCallback onStart, onComplete;
		internal int loops = 1;
		internal LoopType loopType;
		internal float duration, elapsed, last = -1f;
		internal bool started, complete, dead, paused;

		internal float Full { get { return duration * loops; } }
		internal virtual bool TargetGone { get { return false; } }

		public void Play() { paused = false; }
		public void Kill() { HOTween.Remove(this); }

		public IEnumerator WaitForCompletion()
		{
			while (!complete && !dead)
				yield return null;
		}

		// Puts the component at time t of its whole run (all loops).
		internal void Goto(float t)
		{
			float loopTime = Math.Min(t, duration);
			if (loops != 1 && duration > 0f) {
				int loop = (int)(t / duration);
				loopTime = t - loop * duration;
				if (loops > 0 && loop >= loops) {
					loop = loops - 1;
					loopTime = duration;
				}
				if (loopType == LoopType.Yoyo && loop % 2 == 1)
					loopTime = duration - loopTime;
			}
			if (started && loopTime == last)
				return;
			last = loopTime;
			if (!started) {
				started = true;
				onStart?.Invoke();
			}
			Apply(loopTime);
		}

		internal void Finish()
		{
			HOTween.Remove(this);
			Goto(Full);
			complete = true;
			onComplete?.Invoke();
		}

		internal abstract void Apply(float t);
		internal abstract bool Tweens(object target);
	}

	public class Tweener : ABSTweenComponent
	{
		internal object target;
		readonly List<TweenParms.PropData> props;
		readonly EaseType ease;
		readonly float overshoot;

		internal override bool Tweens(object p_target) { return target == p_target; }

		internal Tweener(object p_target, float p_duration, TweenParms p, bool isFrom)
		{
			target = p_target;
			duration = p_duration;
			props = p.props;
			ease = p.ease;
			overshoot = p.overshoot;
			onStart = p.onStart;
			onComplete = p.onComplete;
			foreach (var d in props) {
				d.Bind(target);
				if (isFrom && d.member != null) {
					d.start = d.end;
					d.end = d.Get(target);
					d.hasStart = true;
					d.Set(target, d.start);
				}
			}
			HOTween.Add(this);
		}

		internal override bool TargetGone { get { return target is UnityEngine.Object o && o == null; } }

		internal override void Apply(float t)
		{
			if (TargetGone)
				return;
			bool end = !(duration > 0f && t < duration);
			float k = end ? 1f : Ease(t / duration);
			foreach (var d in props) {
				if (d.member == null)
					continue;
				if (!d.hasStart) {
					d.start = d.Get(target);
					d.hasStart = true;
				}
				d.Set(target, d.plugin != null ? d.plugin.Value(d.start, k) : end ? d.end : Lerp(d.start, d.end, k));
			}
		}

		float Ease(float t)
		{
			const float HalfPi = (float)(Math.PI / 2);
			float s = overshoot;
			switch (ease) {
				case EaseType.EaseInSine: return 1f - (float)Math.Cos(t * HalfPi);
				case EaseType.EaseInOutSine: return (1f - (float)Math.Cos(Math.PI * t)) / 2f;
				case EaseType.EaseOutQuad: return t * (2f - t);
				case EaseType.EaseInBack: return t * t * ((s + 1f) * t - s);
				case EaseType.EaseOutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
				case EaseType.EaseOutBounce: return Bounce(t);
			}
			return t;
		}

		static float Bounce(float t)
		{
			if (t < 1f / 2.75f) return 7.5625f * t * t;
			if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}

		static object Lerp(object a, object b, float k)
		{
			switch (b) {
				case float f: return (float)a + (f - (float)a) * k;
				case Vector3 v: return Vector3.LerpUnclamped((Vector3)a, v, k);
				case Color c:
					Color s = (Color)a;
					return new Color(s.r + (c.r - s.r) * k, s.g + (c.g - s.g) * k, s.b + (c.b - s.b) * k, s.a + (c.a - s.a) * k);
				case Quaternion q:
					Quaternion p = (Quaternion)a;
					if (p.x * q.x + p.y * q.y + p.z * q.z + p.w * q.w < 0f)
						q = new Quaternion(-q.x, -q.y, -q.z, -q.w);
					float x = p.x + (q.x - p.x) * k, y = p.y + (q.y - p.y) * k, z = p.z + (q.z - p.z) * k, w = p.w + (q.w - p.w) * k;
					float n = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
					return new Quaternion(x / n, y / n, z / n, w / n);
			}
			// In this stub, property types other than float, Vector3, Color and Quaternion, such
			// as int or Vector2, jump straight to the end value; the library interpolates them
			// through its type plugins.
			return b;
		}
	}

	public class Sequence : ABSTweenComponent
	{
		readonly List<KeyValuePair<float, ABSTweenComponent>> items = new List<KeyValuePair<float, ABSTweenComponent>>();

		public Sequence() : this(new SequenceParms()) {}

		public Sequence(SequenceParms p_parms)
		{
			id = p_parms.id;
			loops = p_parms.loops;
			loopType = p_parms.loopType;
			onComplete = p_parms.onComplete;
			paused = true;
			HOTween.Add(this);
		}

		public float Insert(float p_time, IHOTweenComponent p_twMember)
		{
			var m = (ABSTweenComponent)p_twMember;
			HOTween.Remove(m);
			m.dead = false;
			int i = items.Count;
			while (i > 0 && items[i - 1].Key > p_time)
				i--;
			items.Insert(i, new KeyValuePair<float, ABSTweenComponent>(p_time, m));
			if (m.loops >= 0)
				duration = Math.Max(duration, p_time + m.Full);
			return duration;
		}

		public float Append(IHOTweenComponent p_twMember) { return Insert(duration, p_twMember); }

		internal override bool Tweens(object target) { return items.Exists(i => i.Value.Tweens(target)); }

		public float AppendInterval(float p_duration)
		{
			duration += p_duration;
			return duration;
		}

		internal override void Apply(float t)
		{
			foreach (var item in items) {
				var m = item.Value;
				float local = t - item.Key;
				if (local >= 0f) {
					m.Goto(m.loops >= 0 ? Math.Min(local, m.Full) : local);
					if (m.loops >= 0 && local >= m.Full) {
						if (!m.complete) {
							m.complete = true;
							m.onComplete?.Invoke();
						}
					}
					else
						m.complete = false;
				}
				else if (m.started) {
					m.Goto(0f);
					m.complete = false;
				}
			}
		}
	}

	public class TweenParms
	{
		internal class PropData
		{
			internal string name;
			internal object start, end;
			internal ABSTweenPlugin plugin;
			internal MemberInfo member;
			internal bool hasStart;

			internal void Bind(object target)
			{
				for (var t = target.GetType(); t != null && member == null; t = t.BaseType) {
					const BindingFlags f = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
					member = (MemberInfo)t.GetProperty(name, f) ?? t.GetField(name, f);
				}
				if (member == null) {
					Debug.LogWarning("HOTween: " + target.GetType().Name + " has no member " + name);
					return;
				}
				var type = member is PropertyInfo p ? p.PropertyType : ((FieldInfo)member).FieldType;
				if (end is IConvertible && end.GetType() != type)
					end = Convert.ChangeType(end, type);
			}

			internal object Get(object target) { return member is PropertyInfo p ? p.GetValue(target) : ((FieldInfo)member).GetValue(target); }

			internal void Set(object target, object v)
			{
				if (member is PropertyInfo p)
					p.SetValue(target, v);
				else
					((FieldInfo)member).SetValue(target, v);
			}
		}

		internal readonly List<PropData> props = new List<PropData>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal float overshoot = 1.70158f;
		internal TweenDelegate.TweenCallback onStart, onComplete;

		public TweenParms Prop(string p_propName, object p_endVal)
		{
			props.Add(new PropData { name = p_propName, end = p_endVal });
			return this;
		}

		public TweenParms Prop(string p_propName, ABSTweenPlugin p_plugin)
		{
			props.Add(new PropData { name = p_propName, plugin = p_plugin });
			return this;
		}

		public TweenParms Ease(EaseType p_easeType)
		{
			ease = p_easeType;
			return this;
		}

		public TweenParms Ease(EaseType p_easeType, float p_overshoot)
		{
			ease = p_easeType;
			overshoot = p_overshoot;
			return this;
		}

		public TweenParms OnStart(TweenDelegate.TweenCallback p_function)
		{
			onStart = p_function;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function)
		{
			onComplete = p_function;
			return this;
		}
	}

	public class SequenceParms
	{
		internal string id;
		internal int loops = 1;
		internal LoopType loopType;
		internal TweenDelegate.TweenCallback onComplete;

		public SequenceParms Id(string p_id)
		{
			id = p_id;
			return this;
		}

		public SequenceParms Loops(int p_loops)
		{
			loops = p_loops;
			return this;
		}

		public SequenceParms Loops(int p_loops, LoopType p_loopType)
		{
			loops = p_loops;
			loopType = p_loopType;
			return this;
		}

		public SequenceParms OnComplete(TweenDelegate.TweenCallback p_function)
		{
			onComplete = p_function;
			return this;
		}
	}
}
