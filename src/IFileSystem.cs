/// <summary>
/// Where JsonFileSystem reads its text files from.
/// </summary>
public interface IFileSystem
{
	/// <summary>The text of the file named path (no extension); FileNotFoundException when absent.</summary>
	string Read(string path);
}
