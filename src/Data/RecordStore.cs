using UnityEngine;
using JsonFx.Json;

namespace Data
{
	/// <summary>
	/// Saved records live in PlayerPrefs, one JSON string per key.
	/// </summary>
	public static class RecordStore
	{
		/// <summary>The record stored under key, or a new one when nothing is stored.</summary>
		public static T Load<T>(string key) where T : new()
		{
			string json = PlayerPrefs.GetString(key, "");
			return json == "" ? new T() : JsonReader.Deserialize<T>(json);
		}

		/// <summary>Stores the record (PlayerPrefs writes every Set through to its file). A null key (an
		/// object not registered in Root, e.g. built by the editor) stores nothing, so edit-play never
		/// overwrites real progress.</summary>
		public static void Save(string key, object record)
		{
			if (key == null)
				return;
			PlayerPrefs.SetString(key, JsonWriter.Serialize(record));
		}
	}
}
