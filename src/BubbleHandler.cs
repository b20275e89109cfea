/*
 * Drives one bubble's look on the board and the effects that play when it leaves. SetData stores
 * the bubble record and its parent, then DoDataExchange resets every visual child, picks the
 * sprite, overlay or animator for the bubble's type and colour, and caches its match and drop
 * scores. When the bubble is removed, one of the coroutines (match, special match, drop, ghost or
 * clear) runs tweens and child effects, spawns a score popup under the parent's parent, and
 * reports the score through the returnPoint callback. SetData must run before any of those
 * coroutines, because they read the parent it stores.
 */
using System.Collections;
using System.Collections.Generic;
using PriveLio;
using PriveLio.Diagnostics;
using PriveLio.UI;
using Holoville.HOTween;
using UnityEngine;

public class BubbleHandler : MonoBehaviour, IHandlerBase, IWidget
{
	/// <summary>
	/// Sprite name for each special type. Lookups into it throw KeyNotFoundException for a type
	/// with no entry, so a new type taking the final else branch of DoDataExchange needs an entry
	/// here. All three bumper types share one sprite and differ only in rotation.
	/// </summary>
	private Dictionary<BubbleType, string> typeSpriteName = new Dictionary<BubbleType, string>
	{
		{
			BubbleType.Carrot,
			"bbl_carrot"
		},
		{
			BubbleType.Metal,
			"bbl_metal"
		},
		{
			BubbleType.Ice,
			"bbl_ice"
		},
		{
			BubbleType.Spike,
			"bbl_spike"
		},
		{
			BubbleType.Morph,
			"bbl_mystery"
		},
		{
			BubbleType.Lightning,
			"bbl_lightning"
		},
		{
			BubbleType.Firecracker,
			"bbl_fire-cracker"
		},
		{
			BubbleType.Fire,
			"bbl_fire"
		},
		{
			BubbleType.Rainbow,
			"bbl_rainbow"
		},
		{
			BubbleType.Wolf,
			"bbl_wolf"
		},
		{
			BubbleType.Cloud,
			"bbl_cloud"
		},
		{
			BubbleType.Bumper60,
			"bbl_bounce"
		},
		{
			BubbleType.Bumper120,
			"bbl_bounce"
		},
		{
			BubbleType.Bumper0,
			"bbl_bounce"
		}
	};

	/// <summary>
	/// Indexed directly by the colour value bubbleInfo.c, so colours must stay in the range 0–6 and
	/// in this order.
	/// </summary>
	private string[] bubbleName = new string[7] { "bbl_red", "bbl_green", "bbl_sky", "bbl_yellow", "bbl_violet", "bbl_orange", "bbl_pink" };

	/// <summary>
	/// Ghost counterpart of bubbleName, indexed the same way by colour.
	/// </summary>
	private string[] bubbleGhostName = new string[7] { "bbl_ghost_red", "bbl_ghost_green", "bbl_ghost_blue", "bbl_ghost_yellow", "bbl_ghost_violet", "bbl_ghost_orange", "bbl_ghost_pink" };

	public tk2dSprite sprite;

	public Data.Bubble bubbleInfo;

	public BubbleState state;

	public Spine.Unity.SkeletonAnimation babyAnimator;

	public Spine.Unity.SkeletonAnimation wolfAnimator;

	public tk2dSprite bubbleIn;

	public ParticleSystem particle;

	public ParticleSystem particle2;

	public tk2dSpriteAnimator fireAnimator;

	public tk2dSprite fireAnimatorSprite;

	public Spine.Unity.SkeletonAnimation lightningSpineAnimator;

	public Spine.Unity.SkeletonAnimation rainbowSpineAnimator;

	public Spine.Unity.SkeletonAnimation firecrackerSpineAnimator;

	public bool isComboBubble;

	public ParticleSystem smokeParticle;

	public GameObject ghostParticle;

	public GameObject[] squrePositions;

	/// <summary>
	/// Captured in SetData. The score popups and ghost particles attach to this transform's parent.
	/// </summary>
	private Transform parent;

	/// <summary>
	/// Cached from BubbleScore in DoDataExchange, so scores change only when the data is exchanged
	/// again.
	/// </summary>
	private int matchScore;

	private int dropScore;

	public float effectTime;

	public int bumperIndex;

	/// <summary>
	/// When isIceCruch is set, it also spawns an ice-crush effect as a child, 5 units toward
	/// negative z, and plays it on top of the new bubble.
	/// </summary>
	public void SetData(Data.Bubble _bubbleInfo, bool isIceCruch = false)
	{
		Debugger.Assert(_bubbleInfo != null, "BubbleHandler _bubbleInfo != null");
		// Taken before anything else so that later coroutines have a parent even if the bubble is
		// reparented afterwards.
		parent = base.transform.parent;
		bubbleInfo = _bubbleInfo;
		DoDataExchange();
		if (isIceCruch)
		{
			IceCrashHandler iceCrashHandler = Widget.Create<IceCrashHandler>();
			iceCrashHandler.transform.parent = base.transform;
			iceCrashHandler.transform.localPosition = Vector3.zero + Vector3.back * 5f;
			iceCrashHandler.name = "iceCrush";
			iceCrashHandler.Play();
		}
	}

	/// <summary>
	/// Safe to call again on a reused bubble. Every child visual is switched off and the sprite's
	/// colour and rotation are reset first, so nothing from the previous type remains visible.
	/// </summary>
	public void DoDataExchange()
	{
		// The coroutines are stopped by name, which works only because they are also started by
		// their string names below.
		StopCoroutine("CoBabyAnimation");
		StopCoroutine("CoWolfAnimation");
		babyAnimator.gameObject.SetActive(false);
		bubbleIn.gameObject.SetActive(false);
		wolfAnimator.gameObject.SetActive(false);
		sprite.gameObject.SetActive(true);
		fireAnimator.gameObject.SetActive(false);
		lightningSpineAnimator.gameObject.SetActive(false);
		rainbowSpineAnimator.gameObject.SetActive(false);
		firecrackerSpineAnimator.gameObject.SetActive(false);
		sprite.color = new Color(1f, 1f, 1f, 1f);
		sprite.transform.eulerAngles = new Vector3(0f, 0f, 0f);
		if (bubbleInfo.t == (int)BubbleType.Normal || bubbleInfo.t == (int)BubbleType.baby)
		{
			// A random colour gets a fixed sprite name instead of a bubbleName entry.
			if (bubbleInfo.c == (int)BubbleColor.random)
			{
				sprite.spriteName = $"bubble_{6}";
			}
			else
			{
				// A colour outside 0–6 throws IndexOutOfRangeException here.
				sprite.spriteName = bubbleName[bubbleInfo.c];
			}
			if (bubbleInfo.t == (int)BubbleType.baby)
			{
				babyAnimator.gameObject.SetActive(true);
				// Loops until the object is disabled or destroyed, or DoDataExchange runs again.
				StartCoroutine("CoBabyAnimation");
			}
		}
		else if (bubbleInfo.t == (int)BubbleType.GhostLink || bubbleInfo.t == (int)BubbleType.GhostAlways)
		{
			if (bubbleInfo.c == (int)BubbleColor.random)
			{
				sprite.spriteName = "ghost";
			}
			else
			{
				sprite.spriteName = bubbleGhostName[bubbleInfo.c];
			}
			if (bubbleInfo.t == (int)BubbleType.GhostLink)
			{
				sprite.color = new Color(1f, 1f, 1f, 1f);
			}
			else
			{
				// GhostAlways is drawn at about 47% opacity, while GhostLink stays fully opaque.
				sprite.color = new Color(1f, 1f, 1f, 0.47058824f);
			}
		}
		else if (bubbleInfo.t == (int)BubbleType.Wolf)
		{
			// The wolf keeps its base sprite and adds a looping "idle" Spine animation on top.
			sprite.spriteName = typeSpriteName[(BubbleType)bubbleInfo.t];
			wolfAnimator.gameObject.SetActive(true);
			wolfAnimator.loop = true;
			wolfAnimator.AnimationName = "idle";
			// Each loop adds another Complete handler. A handler is removed only when it fires, so
			// extra ones can pile up until DoDataExchange stops the loop.
			StartCoroutine("CoWolfAnimation");
		}
		else if (bubbleInfo.t == (int)BubbleType.Morph)
		{
			// Morph shows the coloured bubble (bubbleIn) inside a mystery shell, so bubbleInfo.c
			// must be a valid colour index here too.
			bubbleIn.gameObject.SetActive(true);
			bubbleIn.spriteName = bubbleName[bubbleInfo.c];
			sprite.spriteName = $"bbl_mystery";
		}
		else if (bubbleInfo.t == 1101)
		{
			base.gameObject.SetActive(false);
		}
		else if (bubbleInfo.t == (int)BubbleType.Fire)
		{
			sprite.gameObject.SetActive(false);
			fireAnimator.gameObject.SetActive(true);
			fireAnimator.Play("Fire");
		}
		else if (bubbleInfo.t == (int)BubbleType.Lightning)
		{
			sprite.gameObject.SetActive(false);
			lightningSpineAnimator.gameObject.SetActive(true);
		}
		else if (bubbleInfo.t == (int)BubbleType.Rainbow)
		{
			sprite.gameObject.SetActive(false);
			rainbowSpineAnimator.gameObject.SetActive(true);
		}
		else if (bubbleInfo.t == (int)BubbleType.Firecracker)
		{
			sprite.gameObject.SetActive(false);
			firecrackerSpineAnimator.gameObject.SetActive(true);
		}
		else if (bubbleInfo.t == (int)BubbleType.SpikeEnable)
		{
			// SpikeEnable and SpikeDisable reuse the mystery shell and differ only in the inner
			// sprite, spike or metal.
			bubbleIn.gameObject.SetActive(true);
			bubbleIn.spriteName = "bbl_spike";
			sprite.spriteName = $"bbl_mystery";
		}
		else if (bubbleInfo.t == (int)BubbleType.SpikeDisable)
		{
			bubbleIn.gameObject.SetActive(true);
			bubbleIn.spriteName = "bbl_metal";
			sprite.spriteName = $"bbl_mystery";
		}
		else if (bubbleInfo.t == (int)BubbleType.Bumper60)
		{
			sprite.spriteName = typeSpriteName[(BubbleType)bubbleInfo.t];
			// Bumpers share one sprite and are distinguished by a 0°, 60° or 120° rotation around
			// z. The reset near the top of the method undoes the rotation for other types.
			sprite.transform.eulerAngles = new Vector3(0f, 0f, 60f);
		}
		else if (bubbleInfo.t == (int)BubbleType.Bumper120)
		{
			sprite.spriteName = typeSpriteName[(BubbleType)bubbleInfo.t];
			sprite.transform.eulerAngles = new Vector3(0f, 0f, 120f);
		}
		else if (bubbleInfo.t == (int)BubbleType.Bumper0)
		{
			sprite.spriteName = typeSpriteName[(BubbleType)bubbleInfo.t];
		}
		else
		{
			sprite.spriteName = typeSpriteName[(BubbleType)bubbleInfo.t];
		}
		// Every type that reaches this point, including the hidden one, must have entries in both
		// BubbleScore tables, or the lookup throws.
		matchScore = BubbleScore.matchScore[(BubbleType)bubbleInfo.t];
		dropScore = BubbleScore.dropScore[(BubbleType)bubbleInfo.t];
	}

	private IEnumerator CoBabyAnimation()
	{
		// Every WaitForSeconds is a random 1–3 seconds long. The integer Random.Range excludes its
		// upper bound, so each of the three animations can be picked.
		string[] babyAnimationName = new string[3] { "idle", "idle_wink", "crying_idle" };
		while (true)
		{
			float time = UnityEngine.Random.Range(1f, 3f);
			yield return new WaitForSeconds(time);
			babyAnimator.AnimationName = babyAnimationName[Random.Range(0, babyAnimationName.Length)];
		}
	}

	/// <summary>
	/// Every 3–5 seconds it plays "idle_wink" once. EndWolfWink then restores the looping idle and
	/// unsubscribes itself.
	/// </summary>
	private IEnumerator CoWolfAnimation()
	{
		while (true)
		{
			float time = UnityEngine.Random.Range(3f, 5f);
			yield return new WaitForSeconds(time);
			wolfAnimator.state.Complete += EndWolfWink;
			wolfAnimator.loop = false;
			wolfAnimator.AnimationName = "idle_wink";
		}
	}

	/// <summary>
	/// Uses the same one-shot pattern as the wink. The Complete handler returns the wolf to its
	/// looping idle.
	/// </summary>
	public void WolfAttack()
	{
		wolfAnimator.state.Complete += EndWolfAttack;
		wolfAnimator.loop = false;
		wolfAnimator.AnimationName = "attack";
	}

	private void EndWolfAttack(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		wolfAnimator.loop = true;
		wolfAnimator.AnimationName = "idle";
		wolfAnimator.state.Complete -= EndWolfAttack;
	}

	private void EndWolfWink(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		wolfAnimator.loop = true;
		wolfAnimator.AnimationName = "idle";
		wolfAnimator.state.Complete -= EndWolfWink;
	}

	/// <summary>
	/// Standard pop: it waits offsetTime, plays a clamped pop sound, and then scales the sprite and
	/// its inner overlay up and down. After the 0.5-second wait the score popup is created and
	/// returnPoint receives the score.
	/// </summary>
	public IEnumerator CoAnimationMatch(float offsetTime, Point point, int soundIndex, System.Action<BubbleHandler, int> returnPoint)
	{
		// Jumps any tween registered under this object's instance-ID string to its end, so the pop
		// starts from final positions.
		HOTween.Complete(base.gameObject.GetInstanceID().ToString());
		yield return new WaitForSeconds(offsetTime);
		if (soundIndex > 0)
		{
			// soundIndex is capped at 3, so 5 plays "bubble_pop3". Zero or negative plays nothing,
			// which is how the wolf drop path stays silent with -1.
			SingletonMonoBehaviour<SoundManager>.Instance.Play($"bubble_pop{((soundIndex > 3) ? 3 : soundIndex)}", SingletonMonoBehaviour<Director>.Instance.volumeRate);
		}
		base.transform.position += Vector3.back * 5f;
		rainbowSpineAnimator.gameObject.SetActive(false);
		// Grows to 1.5× in 0.11 s, then shrinks to zero and fades to alpha 0.3 over 0.3 s. The
		// whole tween ends at 0.41 s, inside the 0.5 s wait that follows.
		Sequence seq = new Sequence();
		seq.Insert(0f, HOTween.To(sprite.transform, 0.11f, new TweenParms().Prop("localScale", Vector3.one * 1.5f)));
		seq.Insert(0f, HOTween.To(bubbleIn.transform, 0.11f, new TweenParms().Prop("localScale", Vector3.one * 1.5f)));
		seq.Insert(0.11f, HOTween.To(sprite.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero)));
		seq.Insert(0.11f, HOTween.To(bubbleIn.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero)));
		seq.Insert(0.11f, HOTween.To(sprite, 0.3f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0.3f))));
		seq.Insert(0.11f, HOTween.To(bubbleIn, 0.3f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0.3f))));
		seq.Play();
		MatchAnimationHandler matchAnimation = Widget.Create<MatchAnimationHandler>();
		matchAnimation.transform.parent = base.transform;
		matchAnimation.transform.localPosition = Vector3.zero + Vector3.back * 1f;
		if (bubbleInfo.t == (int)BubbleType.Wolf)
		{
			matchAnimation.transform.localScale = Vector3.one * 3f;
		}
		matchAnimation.StartAnimation();
		yield return new WaitForSeconds(0.5f);
		BubbleScoreHandler scoreWidget = Widget.Create<BubbleScoreHandler>();
		scoreWidget.transform.parent = parent.transform.parent;
		scoreWidget.transform.position = base.transform.position + Vector3.back * 50f;
		scoreWidget.name = "score";
		int score = matchScore;
		// The same bonus as in GetPopScore. With a matchScore of 10, a LightningMatch bubble
		// reports 50.
		if (state == BubbleState.LightningMatch || state == BubbleState.FireMatch || state == BubbleState.FirecrackerMatch)
		{
			score = matchScore + 40;
		}
		scoreWidget.SetData(score + string.Empty);
		if (returnPoint != null)
		{
			returnPoint(this, score);
		}
	}

	/// <summary>
	/// Uses the same rule as the match coroutines, without playing anything, so callers can total
	/// scores ahead of the animations.
	/// </summary>
	public int GetPopScore()
	{
		int result = matchScore;
		if (state == BubbleState.LightningMatch || state == BubbleState.FireMatch || state == BubbleState.FirecrackerMatch)
		{
			result = matchScore + 40;
		}
		return result;
	}

	/// <summary>
	/// Pop used for special bubbles. It also hides their Spine animators, shrinks the fire sprite,
	/// and adds a lightning or fire burst according to state. Scoring matches CoAnimationMatch.
	/// </summary>
	public IEnumerator CoAnimationSpecialMatch(float offsetTime, Point point, System.Action<BubbleHandler, int> returnPoint)
	{
		HOTween.Complete(base.gameObject.GetInstanceID().ToString());
		yield return new WaitForSeconds(offsetTime);
		base.transform.position += Vector3.back * 5f;
		lightningSpineAnimator.gameObject.SetActive(false);
		firecrackerSpineAnimator.gameObject.SetActive(false);
		rainbowSpineAnimator.gameObject.SetActive(false);
		Sequence seq = new Sequence();
		seq.Insert(0f, HOTween.To(sprite.transform, 0.11f, new TweenParms().Prop("localScale", Vector3.one * 1.5f)));
		seq.Insert(0f, HOTween.To(bubbleIn.transform, 0.11f, new TweenParms().Prop("localScale", Vector3.one * 1.5f)));
		seq.Insert(0f, HOTween.To(fireAnimatorSprite.transform, 0.11f, new TweenParms().Prop("localScale", Vector3.one * 1.5f)));
		seq.Insert(0.11f, HOTween.To(sprite.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero)));
		seq.Insert(0.11f, HOTween.To(bubbleIn.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero)));
		seq.Insert(0.11f, HOTween.To(fireAnimatorSprite.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero)));
		seq.Insert(0.11f, HOTween.To(sprite, 0.3f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0.3f))));
		seq.Insert(0.11f, HOTween.To(bubbleIn, 0.3f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0.3f))));
		seq.Insert(0.11f, HOTween.To(fireAnimatorSprite, 0.3f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0.3f))));
		seq.Play();
		// A state of Lightning or LightningMatch gets a lightning effect, and Fire or FireMatch
		// gets a fire effect. Any other state gets neither burst.
		if (state == BubbleState.Lightning || state == BubbleState.LightningMatch)
		{
			LightningHandler lightningEffect = Widget.Create<LightningHandler>();
			lightningEffect.transform.parent = base.transform;
			lightningEffect.transform.localPosition = Vector3.zero + Vector3.back * 20f;
			lightningEffect.name = "Lightning";
			lightningEffect.Play();
		}
		if (state == BubbleState.Fire || state == BubbleState.FireMatch)
		{
			FireHandler fireEffect = Widget.Create<FireHandler>();
			fireEffect.transform.parent = base.transform;
			fireEffect.transform.localPosition = Vector3.zero + Vector3.back * 20f;
			fireEffect.transform.localScale = Vector3.one * 0.3f;
			fireEffect.name = "Fire";
			fireEffect.Play();
		}
		yield return new WaitForSeconds(0.5f);
		BubbleScoreHandler scoreWidget = Widget.Create<BubbleScoreHandler>();
		scoreWidget.transform.parent = parent.transform.parent;
		scoreWidget.transform.position = base.transform.position + Vector3.back * 50f;
		scoreWidget.name = "score";
		int score = matchScore;
		if (state == BubbleState.LightningMatch || state == BubbleState.FireMatch || state == BubbleState.FirecrackerMatch)
		{
			score = matchScore + 40;
		}
		scoreWidget.SetData(score + string.Empty);
		if (returnPoint != null)
		{
			returnPoint(this, score);
		}
	}

	public IEnumerator CoAnimationDrop(float offsetTime, float animationTime, Vector3 position1, Vector3 position2, Point point, System.Action<BubbleHandler, int> returnPoint)
	{
		// Kills rather than completes pending tweens, so the fall starts from wherever the bubble
		// currently is.
		HOTween.Kill(base.gameObject.GetInstanceID().ToString());
		// Ghost bubbles skip the delay and the fall entirely, and finish at once through
		// CoAnimationGhost.
		if (bubbleInfo.t == (int)BubbleType.GhostLink || bubbleInfo.t == (int)BubbleType.GhostAlways)
		{
			StartCoroutine(CoAnimationGhost(returnPoint));
			yield break;
		}
		yield return new WaitForSeconds(offsetTime);
		// A dropped wolf is scored as a match: the match coroutine gets -1 for silence, and
		// returnPoint receives matchScore plus any state bonus instead of dropScore.
		if (bubbleInfo.t == (int)BubbleType.Wolf)
		{
			wolfAnimator.gameObject.SetActive(false);
			StartCoroutine(CoAnimationMatch(0f, point, -1, returnPoint));
			KillWolfHandler killWolfWidget = Widget.Create<KillWolfHandler>();
			killWolfWidget.transform.parent = base.transform.parent;
			killWolfWidget.transform.position = base.transform.position + Vector3.back * 50f;
			killWolfWidget.name = "killWolf";
			killWolfWidget.Play();
			yield break;
		}
		// The middle control point lies halfway along x and 0.5 below the start. For (0,2) to
		// (2,-3) it is (1,1.5), so the curve dips before heading to position2.
		Vector3[] path = new Vector3[3]
		{
			position1,
			new Vector3((position1.x + position2.x) / 2f, position1.y - 0.5f, position1.z),
			position2
		};
		Sequence seq = new Sequence();
		TweenParms parms = new TweenParms().Prop("position", new Holoville.HOTween.Plugins.PlugVector3Path(path, PathType.Curved)).Ease(EaseType.EaseInSine).OnComplete(delegate
		{
		});
		seq.Insert(0f, HOTween.To(base.transform, animationTime, parms));
		seq.Play();
		yield return new WaitForSeconds(animationTime);
		SingletonMonoBehaviour<SoundManager>.Instance.Play("bubble_fall", SingletonMonoBehaviour<Director>.Instance.volumeRate);
		DropAnimationHandler dropAnimation = Widget.Create<DropAnimationHandler>();
		dropAnimation.transform.parent = base.transform;
		dropAnimation.transform.localPosition = Vector3.zero;
		dropAnimation.StartAnimation();
		// The fades take 0.3 s, which matches the wait that follows before the drop score is shown
		// and reported.
		sprite.gameObject.FadeOut(0.3f);
		bubbleIn.gameObject.FadeOut(0.3f);
		yield return new WaitForSeconds(0.3f);
		BubbleScoreHandler scoreWidget = Widget.Create<BubbleScoreHandler>();
		scoreWidget.transform.parent = parent.transform.parent;
		scoreWidget.transform.position = base.transform.position + Vector3.back * 50f;
		scoreWidget.name = "score";
		scoreWidget.SetData(dropScore + string.Empty);
		if (returnPoint != null)
		{
			returnPoint(this, dropScore);
		}
	}

	/// <summary>
	/// Waits only 0.01 s, then shows the drop score, spawns a ghost particle under the parent's
	/// parent, and reports dropScore.
	/// </summary>
	public IEnumerator CoAnimationGhost(System.Action<BubbleHandler, int> returnPoint)
	{
		yield return new WaitForSeconds(0.01f);
		BubbleScoreHandler scoreWidget = Widget.Create<BubbleScoreHandler>();
		scoreWidget.transform.parent = parent.transform.parent;
		scoreWidget.transform.position = base.transform.position + Vector3.back * 50f;
		scoreWidget.name = "score";
		scoreWidget.SetData(dropScore + string.Empty);
		GameObject obj = Object.Instantiate(ghostParticle) as GameObject;
		obj.transform.parent = parent.transform.parent;
		obj.transform.position = base.transform.position + Vector3.back * 50f;
		obj.particleEmitter.emit = true;
		if (returnPoint != null)
		{
			returnPoint(this, dropScore);
		}
	}

	public int GetDropScore()
	{
		return dropScore;
	}

	/// <summary>
	/// Flies the bubble to a random spot, pops it, and always reports a fixed 500 points, whatever
	/// its type.
	/// </summary>
	public IEnumerator CoClearAnimation(System.Action<BubbleHandler, int> returnPoint)
	{
		HOTween.Complete(base.gameObject.GetInstanceID().ToString());
		Sequence seq = new Sequence();
		float time = 0.7f;
		// The destination is local: x lies in −5 to 5 and y in 4 to 7, at z = −7.
		Vector3 dest = new Vector3(UnityEngine.Random.Range(-5f, 5f), UnityEngine.Random.Range(4f, 7f), -7f);
		seq.Insert(0f, HOTween.To(base.gameObject.transform, time, new TweenParms().Prop("localPosition", dest)));
		seq.Play();
		yield return new WaitForSeconds(time);
		sprite.gameObject.FadeOut(0.1f);
		// The integer Random.Range excludes 7, so the sound is one of clear_bubbles1 to
		// clear_bubbles6.
		SingletonMonoBehaviour<SoundManager>.Instance.Play($"clear_bubbles{UnityEngine.Random.Range(1, 7)}", SingletonMonoBehaviour<Director>.Instance.volumeRate);
		MatchAnimationHandler matchAnimation = Widget.Create<MatchAnimationHandler>();
		matchAnimation.transform.parent = base.transform;
		matchAnimation.transform.localPosition = Vector3.zero;
		matchAnimation.StartAnimation();
		yield return new WaitForSeconds(0.5f);
		BubbleScoreHandler scoreWidget = Widget.Create<BubbleScoreHandler>();
		scoreWidget.transform.parent = parent.transform.parent;
		scoreWidget.transform.position = base.transform.position + Vector3.back * 50f;
		scoreWidget.name = "score";
		scoreWidget.SetData(500 + string.Empty);
		if (returnPoint != null)
		{
			returnPoint(this, 500);
		}
	}

	/// <summary>
	/// Spawns a copy of the smoke prefab as a child, 5 units toward negative z, and plays it.
	/// </summary>
	public void PlaySmoke()
	{
		ParticleSystem particleSystem = Object.Instantiate(smokeParticle) as ParticleSystem;
		particleSystem.transform.parent = base.transform;
		particleSystem.transform.localPosition = Vector3.zero + Vector3.back * 5f;
		particleSystem.Play();
	}
}
