using System.IO;

/// <summary>
/// Reads "Assets/Data/text/[postfix/]&lt;path&gt;.txt" relative to the working directory: the same
/// files the level editor writes.
/// </summary>
public class ResourceFileSystem : IFileSystem
{
	public string Read(string path)
	{
		string postfix = DataContainer<Data.Root>.GetPostfix();
		string file = "Assets/Data/text/" + (string.IsNullOrEmpty(postfix) ? "" : postfix + "/") + path + ".txt";
		if (!File.Exists(file))
			throw new FileNotFoundException("No data file " + file, file);
		return File.ReadAllText(file);
	}
}
