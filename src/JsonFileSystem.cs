/// <summary>
/// Reads the data text files (package list, level packages) through the installed file system.
/// </summary>
public static class JsonFileSystem
{
	static IFileSystem fileSystem;

	public static bool HasVaileFileSystem()
	{
		return fileSystem != null;
	}

	public static void SetFileSystem(IFileSystem system)
	{
		fileSystem = system;
	}

	/// <summary>The text of the file named path (no extension); FileNotFoundException when absent.</summary>
	public static string Read(string path)
	{
		return fileSystem.Read(path);
	}
}
