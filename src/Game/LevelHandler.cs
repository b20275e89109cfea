using System.Collections;
using Holoville.HOTween;
using TMPro;
using UnityEngine;

// One level node on the map, parented under a theme object of the LevelScene. Keeps references to
// the live Package and Level so record changes made elsewhere show on the next SetData.
public class LevelHandler : MonoBehaviour, IHandlerBase, IWidget
{
	public tk2dSprite sprite;
	public tk2dSprite starSprite;
	public TextMeshPro numberText;

	public int themeIndex;
	public Data.Package package;
	public Data.Level level;
	public float splinePos;

	public void SetData(int _themeIndex, Data.Package _package, Data.Level _level)
	{
		themeIndex = _themeIndex;
		package = _package;
		level = _level;
		DoDataExchange();
	}

	public void DoDataExchange()
	{
		numberText.text = (level.levelNumber + 1).ToString();
		sprite.spriteName = level.record.locked ? "level_lock" : level.record.isClear ? "level_clear" : "level_open";
		starSprite.gameObject.SetActive(level.record.isClear);
		starSprite.spriteName = "level_star" + level.record.starCount;
	}

	// The treasure on a level whose coin reward was just paid pops once; the coins are shown by the
	// RewardPopup that follows.
	public IEnumerator coTresureAnimation(int coin)
	{
		Sequence seq = new Sequence();
		seq.Append(HOTween.To(base.transform, 0.25f, new TweenParms().Prop("localScale", Vector3.one * 1.3f)));
		seq.Append(HOTween.To(base.transform, 0.25f, new TweenParms().Prop("localScale", Vector3.one)));
		seq.Play();
		yield return new WaitForSeconds(0.5f);
	}

	// Tap on the node. An open level goes to the ready popup; the locked first level of a locked
	// package unlocks the package by stars, or else offers to buy it with coins.
	private void OnClick()
	{
		LevelSceneHandler levelScene = null;
		for (Transform t = base.transform; levelScene == null; t = t.parent)
			levelScene = t.GetComponent<LevelSceneHandler>();
		// The curtain covers the map while it animates and takes the touch.
		if (levelScene.levelCurtain.activeSelf)
			return;

		if (!level.record.locked)
		{
			levelScene.OnClickLevel(package, level);
		}
		else if (package.record.locked && level == package.levels[0])
		{
			if (DataContainer<Data.Root>.Data.StarCount() >= package.unLockStarCount)
			{
				UnlockPackage();
				levelScene.OnEpisodeUnlock();
			}
			else
			{
				Scene.ShowPopup("EpisodeUnlockPopup", package, (result) => {
					if ((bool)result)
					{
						UnlockPackage();
						levelScene.OnEpisodeUnlock();
					}
				});
			}
		}
	}

	private void UnlockPackage()
	{
		package.record.locked = false;
		package.SaveContext();
		level.record.locked = false;
		level.SaveContext();
	}
}
