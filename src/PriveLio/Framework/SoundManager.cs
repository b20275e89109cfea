using UnityEngine;

/// <summary>
/// Sound player. Nothing is heard here; a looped clip is kept as the current background music so
/// that its state can be read.
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
	/// <summary>The looped clip playing now, or null.</summary>
	public string bgm;

	public void Play(string clip, float volume, float pitch = 1f, bool loop = false)
	{
		if (loop)
			bgm = clip;
	}

	public void StopBGM()
	{
		bgm = null;
	}
}
