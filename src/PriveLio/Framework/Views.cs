using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriveLio.View
{
	/// <summary>
	/// The one view description of all screens and widgets: only what the code reads from the
	/// arrangement. Keys are "DeclaringType.field" of serialized fields; an entry marked extra is not a
	/// field but an additional child of the object holding that type. The world is the camera view:
	/// 16 units high around the origin (orthographicSize 8), 640:1136.
	/// </summary>
	public static class Views
	{
		public class View
		{
			public int n = 1;                       // array / list length
			public string parent;                   // key of the placeholder this one is a child of (element by element between two arrays of one length)
			public Vector3 pos;                     // local position (of the first element)
			public Vector3 step;                    // added per array element
			public string tag;
			public Type add;                        // a further component on the placeholder
			public bool extra;                      // not a field: a further child
			public bool own;                        // a placeholder of its own, not the one of its type already made
			public Action<GameObject, int> init;    // component values (object, element index)
		}

		/// <summary>Where every camera placeholder sits: 10 units in front of the scene, as Unity places a camera.</summary>
		public static readonly Vector3 cameraPosition = new Vector3(0, 0, -10);

		static readonly Dictionary<string, View> all = new Dictionary<string, View>
		{
			// PlayScene: the board hangs from the top, the shooter sits 14 rows below it (PlaySceneHandler
			// places it); the grid moves inside the board, the shooter parts inside the shooter board.
			{ "PlaySceneHandler.cam", new View { add = typeof(tk2dCamera) } },
			{ "PlaySceneHandler.board", new View { pos = new Vector3(0, 6, 0) } },
			{ "PuzzleCtrl.grid", new View { parent = "PlaySceneHandler.board" } },
			{ "PuzzleCtrl.shooterBoard", new View { parent = "PlaySceneHandler.shooter" } },
			{ "PuzzleCtrl.shooterObj", new View { parent = "PuzzleCtrl.shooterBoard" } },
			{ "PuzzleCtrl.currentPosition", new View { parent = "PuzzleCtrl.shooterBoard" } },
			{ "PuzzleCtrl.nextPosition", new View { parent = "PuzzleCtrl.shooterBoard", pos = new Vector3(-2.2f, -0.6f, 0) } },
			{ "PuzzleCtrl.changePathPosition", new View { parent = "PuzzleCtrl.shooterBoard", pos = new Vector3(-1.1f, -1.2f, 0) } },
			{ "PuzzleCtrl.babyPosition", new View { parent = "PuzzleCtrl.shooterBoard", pos = new Vector3(2.5f, -0.5f, 0) } },
			{ "PuzzleCtrl.dropPosition", new View { pos = new Vector3(0, -10, 0) } },
			{ "PuzzleCtrl.directions", new View { n = 40, add = typeof(tk2dSprite) } },
			// The touch area is the play field above the shooter: a drag below it (onto the bubble box and
			// the item bar) cancels the aim.
			{ "PlaySceneHandler._PlayTouchArea", new View { extra = true, tag = "_PlayTouchArea", add = typeof(BoxCollider), pos = new Vector3(0, 3, 0),
				init = (go, i) => go.GetComponent<BoxCollider>().size = new Vector3(20, 14, 1) } },
			{ "PlaySceneHandler.itemNone", new View { n = 3, parent = "PlaySceneHandler.bottom", pos = new Vector3(-3, 1, 0), step = new Vector3(2, 0, 0) } },
			{ "PlaySceneHandler.lightning", new View { parent = "PlaySceneHandler.bottom" } },
			{ "PlaySceneHandler.firecracker", new View { parent = "PlaySceneHandler.bottom" } },
			{ "PlaySceneHandler.fire", new View { parent = "PlaySceneHandler.bottom" } },
			{ "PlaySceneHandler.superguide", new View { parent = "PlaySceneHandler.bottom" } },
			{ "PlaySceneHandler.rainbow", new View { parent = "PlaySceneHandler.bottom" } },
			// Each item's count and its badge sit on the item button, so they hide with an unused slot.
			{ "PlaySceneHandler.lightningCountBg", new View { parent = "PlaySceneHandler.lightning" } },
			{ "PlaySceneHandler.lightningCount", new View { parent = "PlaySceneHandler.lightning" } },
			{ "PlaySceneHandler.firecrackerCountBg", new View { parent = "PlaySceneHandler.firecracker" } },
			{ "PlaySceneHandler.firecrackerCount", new View { parent = "PlaySceneHandler.firecracker" } },
			{ "PlaySceneHandler.fireCountBg", new View { parent = "PlaySceneHandler.fire" } },
			{ "PlaySceneHandler.fireCount", new View { parent = "PlaySceneHandler.fire" } },
			{ "PlaySceneHandler.superguideCountBg", new View { parent = "PlaySceneHandler.superguide" } },
			{ "PlaySceneHandler.superguideCount", new View { parent = "PlaySceneHandler.superguide" } },
			{ "PlaySceneHandler.rainbowCountBg", new View { parent = "PlaySceneHandler.rainbow" } },
			{ "PlaySceneHandler.rainbowCount", new View { parent = "PlaySceneHandler.rainbow" } },
			{ "PlaySceneHandler.bottombg", new View { add = typeof(Renderer) } },
			// The combo gauge's parts slide and hide with its root; the combo text scales with its own root.
			{ "ComboProgress.gaugeImg", new View { parent = "ComboProgress.gaugeRoot", own = true } },
			{ "ComboProgress.gaugeItem", new View { parent = "ComboProgress.gaugeRoot" } },
			{ "ComboProgress.comboRoot", new View { parent = "ComboProgress.gaugeRoot" } },
			{ "ComboProgress.comboSprite", new View { parent = "ComboProgress.comboRoot" } },
			{ "BubbleProgress.stars", new View { n = 3 } },
			{ "BubbleProgress.starEffects", new View { n = 3 } },
			{ "BubbleProgress.starEffectRoots", new View { n = 3 } },
			{ "BubbleProgress.starEffectParticle", new View { n = 3 } },
			{ "BubbleProgress.starParticle", new View { n = 3 } },

			// LevelScene: the three packages one below the other, each spline carrying its levels from the
			// top of its theme downwards; the map scrolls over all of them (content 74 = the lowest level's
			// distance below the top, 57, plus one screen).
			{ "LevelSceneHandler.theme", new View { n = 3, step = new Vector3(0, -20, 0) } },
			{ "LevelSceneHandler.spline", new View { n = 3, parent = "LevelSceneHandler.theme",
				init = (go, i) => go.GetComponent<BezierSpline>().points = new Vector3[] { new Vector3(-2, 6, 0), new Vector3(3, 2, 0), new Vector3(-3, -4, 0), new Vector3(2, -10, 0) } } },
			{ "LevelSceneHandler.scroll", new View { init = (go, i) => { var s = go.GetComponent<tk2dUIScrollableArea>(); s.ContentLength = 74; s.VisibleAreaLength = 16; } } },

			// Editor: the painted board hangs where the play board does.
			{ "EditSceneHandler.editCtrl", new View { pos = new Vector3(0, 6, 0) } },
			// The painter's camera is the scene camera's view: it converts touches to board cells.
			{ "EditCtrl.cam", new View { pos = new Vector3(0, -6, -10) } },

			// Popups
			{ "ReadyPopupHandler.stars", new View { n = 3 } },
			{ "ClearPopupHandler.stars", new View { n = 3 } },
			{ "ClearPopupHandler.starBubbles", new View { n = 3 } },
			{ "ClearPopupHandler.whiteStars1", new View { n = 3 } },
			{ "ClearPopupHandler.whiteStars2", new View { n = 3 } },
			{ "ClearPopupHandler.particle", new View { n = 3 } },
			{ "DailyPopupHandler.item", new View { n = 7 } },
			{ "DailyPopupHandler.day", new View { n = 7 } },
			{ "DailyPopupHandler.today", new View { n = 7 } },
			{ "DailyPopupHandler.curtains", new View { n = 7 } },
			{ "DailyPopupHandler.stamp", new View { n = 7 } },
			{ "DailyRewardPopupHandler.listRootDaily", new View { n = 9 } },
			{ "DailyRewardPopupHandler.dailyCells", new View { n = 9, parent = "DailyRewardPopupHandler.listRootDaily", add = typeof(tk2dUIItem) } },
		};

		public static View Get(string key)
		{
			View v;
			all.TryGetValue(key, out v);
			return v;
		}

		/// <summary>
		/// Applies the description to what one build made (placeholders by key; game components by type).
		/// </summary>
		public static void Apply(Dictionary<string, List<GameObject>> made, Dictionary<Type, Component> shared)
		{
			foreach (KeyValuePair<string, View> e in all)
			{
				if (!e.Value.extra)
					continue;
				int dot = e.Key.IndexOf('.');
				foreach (Component c in shared.Values)
				{
					if (c.GetType().Name != e.Key.Substring(0, dot))
						continue;
					GameObject go = new GameObject(e.Key.Substring(dot + 1));
					go.transform.SetParent(c.transform, false);
					made[e.Key] = new List<GameObject> { go };
				}
			}
			foreach (KeyValuePair<string, List<GameObject>> m in made)
			{
				View v = Get(m.Key);
				if (v == null)
					continue;
				List<GameObject> parents = null;
				if (v.parent != null)
					made.TryGetValue(v.parent, out parents);
				for (int i = 0; i < m.Value.Count; i++)
				{
					GameObject go = m.Value[i];
					if (parents != null)
						go.transform.SetParent(parents[parents.Count == m.Value.Count ? i : 0].transform, false);
					if (v.pos != Vector3.zero || v.step != Vector3.zero)
						go.transform.localPosition = v.pos + v.step * i;
					if (v.tag != null)
						go.tag = v.tag;
					if (v.add != null && go.GetComponent(v.add) == null)
						go.AddComponent(v.add);
					if (v.init != null)
						v.init(go, i);
				}
			}
		}
	}
}
