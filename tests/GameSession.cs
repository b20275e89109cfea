using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game afresh the way the host does, in a scratch folder holding a copy of the level
/// data and the saves, and drives it with the host's commands. Restart() quits and starts again
/// on the same saves.
/// </summary>
public sealed class GameSession : IDisposable
{
	public readonly string Folder = Directory.CreateTempSubdirectory("game").FullName;
	readonly string oldDirectory = Environment.CurrentDirectory;
	readonly TextWriter console = Console.Out;
	readonly StringWriter output = new StringWriter();
	readonly int seed;

	public GameSession(string start = null, int seed = 1)
	{
		this.seed = seed;
		string root = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(root, "Game.slnx")))
			root = Path.GetDirectoryName(root);
		foreach (string file in Directory.GetFiles(Path.Combine(root, "Assets"), "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(Folder, Path.GetRelativePath(root, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		Environment.CurrentDirectory = Folder;
		Application.persistentDataPath = Path.Combine(Folder, "save");
		Console.SetOut(output);
		Restart(start);
	}

	public void Restart(string start = null)
	{
		Engine.Reset();
		Scene.Reset();
		PlayerPrefs.Reload();
		DataContainer<Data.Root>.Reload();
		Program.Boot(start, seed);
	}

	/// <summary>Runs the commands and returns what the host printed for the last one.</summary>
	public string Do(params string[] commands)
	{
		int at = 0;
		foreach (string command in commands)
		{
			at = output.GetStringBuilder().Length;
			Program.Execute(command);
		}
		return output.ToString().Substring(at);
	}

	public static Data.Root Data => DataContainer<Data.Root>.Data;

	public void Dispose()
	{
		Console.SetOut(console);
		Environment.CurrentDirectory = oldDirectory;
		Directory.Delete(Folder, true);
		Assert.Empty(Engine.Errors);
	}
}
