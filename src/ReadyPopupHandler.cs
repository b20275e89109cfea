/*
 * Shows the pre-level popup for the Data.Level passed on entry: level number, best score and
 * earned stars, then one of four looks and mission texts chosen by the level's clear condition.
 * The play button closes the popup with true, while close and escape close it with false.
 */
using UnityEngine;
using TMPro;

public class ReadyPopupHandler : MonoBehaviour , IHandlerBase,IPopupWnd {

	[SerializeField] Camera cam;
	[SerializeField] GameObject curtain;

	public TextMeshPro missionText;

	public GameObject[] stars;
	public TextMeshPro score;

	public GameObject wolf;
	public GameObject baby;
	public GameObject carrots;

	public tk2dSlicedSprite bg;
	public tk2dSprite bg_in;
	public tk2dSprite ribbon;

	public TextMeshPro levelNumber;

	Data.Level level;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play("popup_in", SingletonMonoBehaviour<Director>.Instance.volumeRate);
		// param must be a Data.Level, or this cast throws before any text is set.
		level = (Data.Level)param;
		// levelNumber is zero-based, so a stored 0 shows as "Level 1".
		levelNumber.text = "Level " + (level.levelNumber + 1);
		// The "#,###" format turns 0 into an empty string, so zero is written as "0"; 12345 shows
		// as "12,345" where the group separator is a comma.
		score.text = level.record.bestScore == 0 ? "0" : string.Format("{0:#,###}", level.record.bestScore);

		// Shows the first starCount stars and hides the rest: with three stars and starCount 2,
		// stars 0 and 1 show and star 2 hides.
		for (int i = 0; i < stars.Length; i++) {
			if (i < level.record.starCount) {
				stars [i].SetActive (true);
			} else {
				stars [i].SetActive (false);
			}
		}

		// All three characters are hidden first so only the one chosen below stays on, even when
		// the popup is reused for another level.
		baby.SetActive (false);
		carrots.SetActive (false);
		wolf.SetActive (false);

		// The flags are tested in order baby, wolf, carrot, so a level with several set takes the
		// first; the last branch covers none set.
		if (level.clearCondition.isGetBaby) {
			bg.spriteName = "bg_popup_normal-out";
			bg_in.spriteName = "bg_cha-bunny";
			ribbon.spriteName = "bg_title-normal";
			baby.SetActive (true);
			levelNumber.renderer.material.SetColor ("_OutlineColor", new Color32 (77, 135, 0, 255));
			levelNumber.renderer.material.SetColor ("_UnderlayColor", new Color32 (77, 135, 0, 255));
			missionText.text = "Save all the\nbaby bunnies!";
		} else if (level.clearCondition.isKillWolf) {
			bg.spriteName = "bg_popup_boss-out";
			bg_in.spriteName = "bg_cha-wolf";
			ribbon.spriteName = "bg_title-boss";
			wolf.SetActive (true);
			levelNumber.renderer.material.SetColor ("_OutlineColor", new Color32 (200, 63, 32, 255));
			levelNumber.renderer.material.SetColor ("_UnderlayColor", new Color32 (200, 63, 32, 255));
			missionText.text = "Defeat the wolf\ntaking the\nbaby bunnies.";
		} else if (level.clearCondition.isGetCarrot) {
			bg.spriteName = "bg_popup_normal-out";
			bg_in.spriteName = "bg_cha-bunny";
			ribbon.spriteName = "bg_title-normal";
			carrots.SetActive (true);
			levelNumber.renderer.material.SetColor ("_OutlineColor", new Color32 (77, 135, 0, 255));
			levelNumber.renderer.material.SetColor ("_UnderlayColor", new Color32 (77, 135, 0, 255));
			missionText.text = "Collect the\ncarrots!";

		} else {
			bg.spriteName = "bg_popup_normal-out";
			bg_in.spriteName = "bg_cha-bunny";
			ribbon.spriteName = "bg_title-normal";
			carrots.SetActive (true);
			levelNumber.renderer.material.SetColor ("_OutlineColor", new Color32 (77, 135, 0, 255));
			levelNumber.renderer.material.SetColor ("_UnderlayColor", new Color32 (77, 135, 0, 255));
			missionText.text = "All Burst Bubble!";
		}
	}

	public void OnLeavePopup()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play("popup_out", SingletonMonoBehaviour<Director>.Instance.volumeRate);
	}

	void OnClickPlay()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate);
		Scene.ClosePopup("ReadyPopup", true);
	}

	void OnClickClose()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate);
		Scene.ClosePopup("ReadyPopup", false);
	}

	void OnEscape()
	{
		// Closes like the close button but plays no button sound.
		Scene.ClosePopup("ReadyPopup", false);
	}
}
