using UnityEngine;

/// <summary>
/// The boot object: loads the data, applies the sound options and opens the start scene; routes
/// the back key to the screens.
/// </summary>
public class Director : SingletonMonoBehaviour<Director>
{
	public string startScene = "MainScene";

	/// <summary>Sound effect volume: 1, or 0 with sound effects off.</summary>
	public float volumeRate = 1f;

	public string bgmName { get; set; } = "bg_maintheme";

	/// <summary>The review prompt was offered in this session.</summary>
	public static bool isShowReviewPopup;

	/// <summary>Data variant: "A" allows three shooter bubbles of one colour in a row, "B" two.</summary>
	public static string dataPostfix = "A";

	public static bool IsValidReviewPopup()
	{
		return true;
	}

	void Start()
	{
		// The first read of the options loads the data.
		BGMSetting();
		SFXSetting();
		Scene.ChangeTo(startScene, null);
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
			Scene.Escape();
	}

	/// <summary>Plays bgmName looped with music on (the same track goes on), stops it with music off.</summary>
	public void BGMSetting()
	{
		if (DataContainer<Data.Root>.Data.options.record.bgm)
			SoundManager.Instance.Play(bgmName, 1f, 1f, true);
		else
			SoundManager.Instance.StopBGM();
	}

	public void SFXSetting()
	{
		volumeRate = DataContainer<Data.Root>.Data.options.record.sfx ? 1f : 0f;
	}
}
