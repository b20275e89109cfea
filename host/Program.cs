using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Console host: plays the engine's part. Loads the boot object (Director) as the boot scene would,
/// runs frames, and drives the game by commands, one a line, from standard input or a script file:
///   tap Method [object]   button press on the top popup, else on the scene or an overlay: Method sent
///                         to the named object if it has it, else to its screen's handler with the
///                         object's tk2dUIItem; without object, to the first of those screens having it
///   press x y | drag x y | release    mouse in world coordinates
///   back | pause | wait seconds | set Type.field value | look | quit
/// After each command it prints the scene, the overlays, the open popups (top last) and their active texts.
/// Usage: Host [SceneName] [--data DIR] [--seed N] [--script FILE]
/// </summary>
public static class Program
{
	static Vector3 mouse;

	static int errors;

	static int Main(string[] args)
	{
		string start = null, script = null;
		int seed = 1;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data") Application.persistentDataPath = args[++i];
			else if (args[i] == "--seed") seed = int.Parse(args[++i], CultureInfo.InvariantCulture);
			else if (args[i] == "--script") script = args[++i];
			else start = args[i];
		}
		Boot(start, seed);

		TextReader input = script != null ? File.OpenText(script) : Console.In;
		string line;
		while (!Application.quitRequested && (line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			if (line == "quit")
				break;
			Execute(line);
		}
		return 0;
	}

	/// <summary>Loads the boot object as the boot scene would and runs frames until the first screen is up.</summary>
	public static void Boot(string start, int seed)
	{
		UnityEngine.Random.InitState(seed);
		GameObject boot = new GameObject("Director");
		boot.SetActive(false);
		Director director = boot.AddComponent<Director>();
		if (start != null)
			director.startScene = start;
		boot.SetActive(true);
		for (int n = 0; n < 600 && (Scene.CurrentSceneName() == null || Scene.InTransition()); n++)
			Engine.Step();
		errors = 0;
		Print(false);
	}

	/// <summary>Runs one command line and prints what the screen then shows.</summary>
	public static void Execute(string line)
	{
		Console.WriteLine("> " + line);
		bool look = Command(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
		Print(look);
	}

	/// <summary>Runs one command; true when the screen is to be printed in full.</summary>
	static bool Command(string[] words)
	{
		switch (words[0])
		{
			case "tap":
				Tap(words[1], words.Length > 2 ? words[2] : null);
				break;
			case "press":
			case "drag":
				mouse = ScreenPoint(Float(words[1]), Float(words[2]));
				Input.SetMouse(true, mouse);
				break;
			case "release":
				Input.SetMouse(false, mouse);
				break;
			case "back":
				Input.PressKey(KeyCode.Escape);
				break;
			case "pause":
				Engine.SendApplicationPause(true);
				Engine.SendApplicationPause(false);
				break;
			case "wait":
				Engine.Run(Float(words[1]));
				return false;
			case "set":
				Set(words[1], string.Join(" ", words.Skip(2)));
				break;
			case "look":
				return true;
			default:
				Console.WriteLine("  unknown command");
				return false;
		}
		Settle();
		return false;
	}

	static float Float(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	/// <summary>Half a second of game time, and on until a scene switch is over.</summary>
	static void Settle()
	{
		Engine.Run(0.5f);
		for (int n = 0; n < 600 && Scene.InTransition(); n++)
			Engine.Step();
	}

	static Vector3 ScreenPoint(float x, float y)
	{
		return Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
	}

	/// <summary>The open screens: popups top first, then the scene, then the overlays.</summary>
	static List<GameObject> Screens()
	{
		List<string> names = Scene.OpenPopups();
		names.Reverse();
		if (Scene.CurrentSceneName() != null)
			names.Add(Scene.CurrentSceneName());
		names.AddRange(Scene.Overlays());
		return names.Select(Scene.Root).ToList();
	}

	static void Tap(string method, string objectName)
	{
		// An open popup covers everything below it.
		List<GameObject> screens = Screens();
		if (Scene.IsPopupOpen())
			screens = screens.Take(1).ToList();
		if (objectName == null)
		{
			GameObject target = screens.FirstOrDefault(s => HasMethod(s, method));
			if (target == null)
				Console.WriteLine("  no " + method + " on the screen");
			else
				target.SendMessage(method);
			return;
		}
		foreach (GameObject screen in screens)
		{
			Transform found = screen.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name == objectName);
			if (found == null)
				continue;
			if (HasMethod(found.gameObject, method))
				found.gameObject.SendMessage(method, found.GetComponent<tk2dUIItem>());
			else if (HasMethod(screen, method))
				screen.SendMessage(method, found.GetComponent<tk2dUIItem>());
			else
				Console.WriteLine("  no " + method + " for " + objectName);
			return;
		}
		Console.WriteLine("  no object " + objectName);
	}

	static bool HasMethod(GameObject go, string method)
	{
		return go.GetComponents<MonoBehaviour>().Any(mb => Engine.FindMethod(mb.GetType(), method) != null);
	}

	/// <summary>Typed input: a field of the first component of that type on the open screens.</summary>
	static void Set(string target, string value)
	{
		string[] p = target.Split('.');
		foreach (GameObject screen in Screens())
		{
			MonoBehaviour mb = screen.GetComponentsInChildren<MonoBehaviour>(true).FirstOrDefault(c => c.GetType().Name == p[0]);
			if (mb == null)
				continue;
			FieldInfo f = mb.GetType().GetField(p[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f == null)
				break;
			Type ft = f.FieldType;
			if (ft.IsArray)
			{
				string[] items = value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				Array arr = Array.CreateInstance(ft.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++)
					arr.SetValue(ParseValue(items[i].Trim(), ft.GetElementType()), i);
				f.SetValue(mb, arr);
			}
			else
				f.SetValue(mb, ParseValue(value, ft));
			return;
		}
		Console.WriteLine("  no field " + target);
	}

	static object ParseValue(string s, Type t)
	{
		return t.IsEnum ? Enum.Parse(t, s, true) : System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Prints the scene and the open popups with their active texts (and sprites when looking), then
	/// the errors raised since the last print.
	/// </summary>
	static void Print(bool look)
	{
		List<string> popups = Scene.OpenPopups();
		Console.WriteLine("scene: " + Scene.CurrentSceneName() + (Scene.InTransition() ? " (changing)" : ""));
		Show(Scene.CurrentSceneName(), look);
		foreach (string overlay in Scene.Overlays())
		{
			Console.WriteLine("overlay: " + overlay);
			Show(overlay, look);
		}
		foreach (string popup in popups)
		{
			Console.WriteLine("popup: " + popup);
			Show(popup, look);
		}
		for (; errors < Engine.Errors.Count; errors++)
			Console.WriteLine("  error: " + Engine.Errors[errors].GetType().Name + ": " + Engine.Errors[errors].Message);
	}

	static void Show(string name, bool look)
	{
		GameObject root = name == null ? null : Scene.Root(name);
		if (root == null)
			return;
		foreach (TMPro.TextMeshPro t in root.GetComponentsInChildren<TMPro.TextMeshPro>())
			if (!string.IsNullOrEmpty(t.text))
				Console.WriteLine("  text: " + t.name + ": " + t.text.Replace("\n", "\\n"));
		if (!look)
			return;
		// Placeholders are named after their field, so the parent's name tells e.g. which bubble a sprite is.
		foreach (tk2dBaseSprite s in root.GetComponentsInChildren<tk2dBaseSprite>())
			if (!string.IsNullOrEmpty(s.spriteName))
				Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  sprite: {0}/{1}: {2} ({3:0.00}, {4:0.00})",
					s.transform.parent.name, s.name, s.spriteName, s.transform.position.x, s.transform.position.y));
	}
}
