using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace PriveLio.Utils
{
	public static class SerializedFields
	{
		/// <summary>
		/// The fields a prefab stores for a component of the given type: instance fields that are
		/// public or [SerializeField], not [NonSerialized], not readonly, up the game base types.
		/// </summary>
		public static IEnumerable<FieldInfo> Of(Type type)
		{
			for (Type t = type; t != null && t.Assembly == typeof(SerializedFields).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly)
						yield return f;
		}
	}
}
