/// <summary>
/// Holds the single live data root. The first access builds it (Data.Root loads the level files and
/// the saved records in its constructor); every later access returns the same instance.
/// </summary>
public static class DataContainer<T> where T : class, new()
{
	static T data;

	/// <summary>Data variant subfolder under Assets/Data/text ("" = the folder itself).</summary>
	public static string postfix = "";

	public static T Data
	{
		get
		{
			if (data == null)
				data = new T();
			return data;
		}
	}

	public static string GetPostfix()
	{
		return postfix;
	}

	/// <summary>Forgets the loaded root, so the next access loads it again (tests).</summary>
	public static void Reload()
	{
		data = null;
	}
}
