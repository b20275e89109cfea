using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using PriveLio.Utils;
using PriveLio.View;

namespace PriveLio.UI
{
	/// <summary>
	/// Builds a screen or widget from its type, as a blank prefab of that type would load: the
	/// component on a new GameObject, and a placeholder child for every serialized reference field
	/// (a component, a GameObject, or an array/List of them) that is still empty. Placeholders
	/// holding a game component are filled the same way. Within one build, single fields of one game
	/// type share one instance (unless Views gives one its own), so references that meet in a prefab
	/// meet here too; engine and library types get one placeholder per field, and array elements are
	/// always separate. Views adds what the code reads from the arrangement (lengths, parents,
	/// positions, tags, values).
	/// </summary>
	public class ScreenBuilder
	{
		static readonly Assembly game = typeof(ScreenBuilder).Assembly;

		readonly Dictionary<Type, Component> shared = new Dictionary<Type, Component>();
		readonly Dictionary<string, List<GameObject>> made = new Dictionary<string, List<GameObject>>();

		/// <summary>
		/// Builds the object with the component of the given type and returns it inactive, so that
		/// nothing wakes before the fields are set.
		/// </summary>
		public static GameObject Build(Type type, string name)
		{
			GameObject root = new GameObject(name);
			root.SetActive(false);
			ScreenBuilder b = new ScreenBuilder();
			Component main = root.AddComponent(type);
			b.shared[type] = main;
			b.Fill(main);
			Views.Apply(b.made, b.shared);
			return root;
		}

		void Fill(Component owner)
		{
			foreach (FieldInfo f in SerializedFields.Of(owner.GetType()))
			{
				Type ft = f.FieldType;
				Type et = ft.IsArray ? ft.GetElementType()
					: ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
				if (!IsReference(et ?? ft))
					continue;
				object current = f.GetValue(owner);
				if (current is UnityEngine.Object o ? o != null : current is ICollection c ? c.Count > 0 : current != null)
					continue;

				string key = f.DeclaringType.Name + "." + f.Name;
				if (et == null)
				{
					f.SetValue(owner, Make(ft, f.Name, owner.transform, key, true));
					continue;
				}
				Views.View v = Views.Get(key);
				Array arr = Array.CreateInstance(et, v != null ? v.n : 1);
				for (int i = 0; i < arr.Length; i++)
					arr.SetValue(Make(et, f.Name + i, owner.transform, key, false), i);
				f.SetValue(owner, ft.IsArray ? arr : Activator.CreateInstance(ft, arr));
			}
		}

		static bool IsReference(Type t)
		{
			return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract;
		}

		object Make(Type t, string name, Transform parent, string key, bool single)
		{
			bool isGame = t.Assembly == game;
			Component known;
			Views.View v = Views.Get(key);
			if (isGame && single && (v == null || !v.own) && shared.TryGetValue(t, out known))
				return known;

			// Parented before any component is added, so nothing wakes up while building.
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent, false);
			List<GameObject> list;
			if (!made.TryGetValue(key, out list))
				made[key] = list = new List<GameObject>();
			list.Add(go);

			if (t == typeof(GameObject))
				return go;
			if (t == typeof(Transform))
				return go.transform;
			Component c = go.AddComponent(t);
			if (c is Camera)
				go.transform.localPosition = Views.cameraPosition;
			if (isGame)
			{
				if (single)
					shared.TryAdd(t, c);
				Fill(c);
			}
			return c;
		}
	}
}
