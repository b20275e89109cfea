using UnityEngine;

/// <summary>
/// Makes widgets from their type, as a prefab of that type would be instantiated (see
/// PriveLio.UI.ScreenBuilder).
/// </summary>
public static class Widget
{
	/// <summary>
	/// A new instance of T, active (so Awake runs after the fields are set), unparented.
	/// DoDataExchange is not called; the caller sets the data.
	/// </summary>
	public static T Create<T>() where T : Component
	{
		GameObject go = PriveLio.UI.ScreenBuilder.Build(typeof(T), typeof(T).Name);
		go.SetActive(true);
		return go.GetComponent<T>();
	}
}
