using UnityEngine;

/// <summary>
/// One live instance of T: the existing one, else a new GameObject named after T holding it.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				T[] found = Object.FindObjectsOfType<T>();
				instance = found.Length > 0 ? found[0] : new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return instance;
		}
	}
}
