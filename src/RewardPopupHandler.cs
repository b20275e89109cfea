/*
 * Shows a coin reward with one of two messages and closes with a button sound on the button or
 * escape.
 */
using UnityEngine;
using TMPro;

public class RewardPopupHandler : MonoBehaviour , IHandlerBase ,IPopupWnd {

	[SerializeField] Camera cam;
	[SerializeField] GameObject curtain;

	public TextMeshPro coinText;
	public TextMeshPro message;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play("popup_in", SingletonMonoBehaviour<Director>.Instance.volumeRate);
		// param must be an object array holding the coin count as int at index 0 and a bool at
		// index 1; true picks the next-level message, false the episode-complete one.
		object[] arr = (object[])param;
		message.text = (bool)arr[1] ? "Bunny gives you gift.\nChallenge the next level!" : "Congratulations!\nYou have completed the episode!";
		coinText.text = string.Format("{0} Coins",(int)arr[0]);
	}

	public void OnLeavePopup()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play("popup_out", SingletonMonoBehaviour<Director>.Instance.volumeRate);
	}

	void ClosePopup()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate);
		Scene.ClosePopup("RewardPopup", null);
	}

	void OnEscape()
	{
		ClosePopup ();
	}
}
