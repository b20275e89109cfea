using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Screen manager. Every screen (scene, popup, overlay) is built once from its name, the handler
/// being the game type "<name>Handler", and then kept and reused: leaving or closing only
/// deactivates it. One scene at a time, switched after a transition; popups stacked (Show) or
/// queued until none is open (Queue); overlays beside the scene.
/// </summary>
public static class Scene
{
	class Popup
	{
		public string name;
		public object param;
		public Action<object> onClose;
	}

	static readonly Dictionary<string, GameObject> roots = new Dictionary<string, GameObject>();
	static readonly List<Popup> open = new List<Popup>();
	static readonly List<Popup> queue = new List<Popup>();
	static readonly List<string> overlays = new List<string>();
	static string current;
	static string nextScene;
	static object nextParam;
	static bool inTransition;
	static string lockName;

	public static string TransitionName { get; set; } = "Custom";

	public static float SceneChangeTime { get; set; } = 0.6f;

	/// <summary>
	/// Switches the scene on a later frame: the old scene is left and hidden half-way through the
	/// transition, the new one shown, entered (OnEnterScene, then DoDataExchange), and input stays
	/// blocked until the transition ends. A second call during a transition wins. Until the old scene
	/// is left no queued popup shows, and those it queued and did not show go with it.
	/// </summary>
	public static void ChangeTo(string name, object param = null)
	{
		nextScene = name;
		nextParam = param;
		if (!inTransition)
		{
			inTransition = true;
			Director.Instance.StartCoroutine(CoChange());
		}
	}

	static IEnumerator CoChange()
	{
		yield return new WaitForSeconds(SceneChangeTime / 2);
		if (current != null)
		{
			((IGameScene)Handler(current)).OnLeaveScene();
			roots[current].SetActive(false);
		}
		current = nextScene;
		nextScene = null;
		queue.Clear();
		Component handler = Activate(current);
		((IGameScene)handler).OnEnterScene(nextParam);
		((IHandlerBase)handler).DoDataExchange();
		yield return new WaitForSeconds(SceneChangeTime / 2);
		inTransition = false;
	}

	/// <summary>No history is kept, so there is nothing to forget.</summary>
	public static void ClearHistory()
	{
	}

	public static void QueuePopup(string name, object param = null, Action<object> onClose = null)
	{
		queue.Add(new Popup { name = name, param = param, onClose = onClose });
		ShowQueued();
	}

	public static void ShowPopup(string name, object param = null, Action<object> onClose = null)
	{
		Show(new Popup { name = name, param = param, onClose = onClose });
	}

	/// <summary>
	/// Closes the named popup wherever it is in the stack: OnLeavePopup, hide, the opener's callback
	/// with the result, then the next queued popup if none is open. Closing one that is not open does
	/// nothing.
	/// </summary>
	public static void ClosePopup(string name, object result = null)
	{
		Popup p = open.FindLast(item => item.name == name);
		if (p == null)
			return;
		open.Remove(p);
		((IPopupWnd)Handler(name)).OnLeavePopup();
		roots[name].SetActive(false);
		if (p.onClose != null)
			p.onClose(result);
		ShowQueued();
	}

	static void ShowQueued()
	{
		if (open.Count > 0 || queue.Count == 0 || nextScene != null)
			return;
		Popup p = queue[0];
		queue.RemoveAt(0);
		Show(p);
	}

	static void Show(Popup p)
	{
		open.Add(p);
		Component handler = Activate(p.name);
		((IPopupWnd)handler).OnEnterPopup(p.param);
		((IHandlerBase)handler).DoDataExchange();
	}

	public static void ShowOverlay(string name, object param = null)
	{
		Component handler = Activate(name);
		overlays.Add(name);
		((IUIOverlay)handler).OnEnterUIOveray(param);
		((IHandlerBase)handler).DoDataExchange();
	}

	public static void CloseOverlay(string name)
	{
		if (!overlays.Remove(name))
			return;
		((IUIOverlay)Handler(name)).OnLeaveUIOveray();
		roots[name].SetActive(false);
	}

	/// <summary>Blocks input (a loading indicator) until Unlock.</summary>
	public static void Lock(string name)
	{
		lockName = name;
	}

	public static void Unlock()
	{
		lockName = null;
	}

	/// <summary>True while the scene must not take input: a popup is open, a lock is on or a transition runs.</summary>
	public static bool IsCurtain()
	{
		return open.Count > 0 || lockName != null || inTransition;
	}

	/// <summary>A scene switch is under way (host, tests).</summary>
	public static bool InTransition()
	{
		return inTransition;
	}

	public static bool IsPopupOpen()
	{
		return open.Count > 0;
	}

	public static object CurrentScene()
	{
		return current == null ? null : Handler(current);
	}

	public static string CurrentSceneName()
	{
		return current;
	}

	/// <summary>
	/// The back key: OnEscape of the top popup, else of the scene; ignored while locked or switching.
	/// </summary>
	public static void Escape()
	{
		if (lockName != null || inTransition)
			return;
		string name = open.Count > 0 ? open[open.Count - 1].name : current;
		if (name != null)
			roots[name].SendMessage("OnEscape", null, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>The root object of a built screen, or null (host, tests).</summary>
	public static GameObject Root(string name)
	{
		GameObject go;
		return roots.TryGetValue(name, out go) && go != null ? go : null;
	}

	/// <summary>Names of the open popups, top last (host, tests).</summary>
	public static List<string> OpenPopups()
	{
		return open.ConvertAll(p => p.name);
	}

	/// <summary>Names of the shown overlays (host, tests).</summary>
	public static List<string> Overlays()
	{
		return new List<string>(overlays);
	}

	/// <summary>Forgets every screen and state (tests, after Engine.Reset).</summary>
	public static void Reset()
	{
		roots.Clear();
		open.Clear();
		queue.Clear();
		overlays.Clear();
		current = nextScene = lockName = null;
		nextParam = null;
		inTransition = false;
		TransitionName = "Custom";
		SceneChangeTime = 0.6f;
	}

	/// <summary>Shows the named screen, built on first use, and returns its handler.</summary>
	static Component Activate(string name)
	{
		GameObject root = Root(name);
		if (root == null)
			roots[name] = root = PriveLio.UI.ScreenBuilder.Build(HandlerType(name), name);
		root.SetActive(true);
		return Handler(name);
	}

	static Type HandlerType(string name)
	{
		return typeof(Scene).Assembly.GetType(name + "Handler");
	}

	static Component Handler(string name)
	{
		return roots[name].GetComponent(HandlerType(name));
	}
}
