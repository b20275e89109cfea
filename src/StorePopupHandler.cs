/*
 * Runs the store: shows the coin balance and whether ad removal is owned, and starts purchases and
 * restores through StoreService with the scene locked under "Loading" until the store callback
 * arrives. OnEnterPopup subscribes OnChangedItem to the wallet's item-changed callback and
 * OnLeavePopup removes it, so the balance refreshes after any wallet change while open; the two
 * calls must stay paired.
 */
using UnityEngine;

using TMPro;

public class StorePopupHandler : MonoBehaviour , IHandlerBase,IPopupWnd {

	[SerializeField] tk2dCamera cam;
	[SerializeField] GameObject curtain;

	public GameObject removeads;
	public GameObject removeadsdisable;
	public TextMeshPro coincount;

	/// <summary>
	/// Exactly one of the two ad-removal buttons is shown, chosen by whether any adfree item is
	/// owned; the balance is then refreshed.
	/// </summary>
	public void DoDataExchange()
	{
		if (PriveLio.Wallet.GetItemCount ("adfree") > 0) {
			removeads.SetActive (false);
			removeadsdisable.SetActive (true);
		} else {
			removeads.SetActive (true);
			removeadsdisable.SetActive (false);
		}

		SetText ();

	}

	public void OnEnterPopup(object param)
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play("popup_in", SingletonMonoBehaviour<Director>.Instance.volumeRate);
		PriveLio.Wallet.itemChangedCallback += OnChangedItem;
	}

	public void OnLeavePopup()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play("popup_out", SingletonMonoBehaviour<Director>.Instance.volumeRate);
		PriveLio.Wallet.itemChangedCallback -= OnChangedItem;
	}

	void OnClickRestore()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate);
		Scene.Lock("Loading");
		// Unlock runs whatever the outcome; success is not read.
		StoreService.ProcessRestoreAllPurchases(delegate(bool success) {
			Scene.Unlock();
		});
	}


	void OnClickRemoveads()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate);

		// Already owned: return before locking, so no purchase starts.
		if (PriveLio.Wallet.GetItemCount ("adfree") > 0) {
			return;
		}


		var item = PriveLio.Context.UncleBill.GetShopItemByID("adfree");
		Scene.Lock("Loading");
		StoreService.ProcessBuyItem(item, delegate(bool success) {
			Scene.Unlock();

			// On success the buttons swap at once instead of waiting for the next DoDataExchange.
			if(success){
				removeads.SetActive (false);
				removeadsdisable.SetActive (true);
			}
		});


	}




	void OnClickCoin35()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate);
		BuyCoin ("bunnycoin35");
	}

	void OnClickCoin190()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate);
		BuyCoin ("bunnycoin190");
	}

	void OnClickCoin390()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate);
		BuyCoin ("bunnycoin390");
	}

	void OnClickCoin810()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate);
		BuyCoin ("bunnycoin810");
	}

	void OnClickCoin2065()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate);
		BuyCoin ("bunnycoin2065");
	}

	/// <summary>
	/// itemId is the shop item ID; the analytics event is logged only after a successful purchase.
	/// </summary>
	void BuyCoin(string itemId)
	{
		var item = PriveLio.Context.UncleBill.GetShopItemByID(itemId);
		Scene.Lock("Loading");
		StoreService.ProcessBuyItem(item, delegate(bool success) {
			if(success){
				DWATTHelper.logEvent("Buy_Coin", itemId, string.Empty);
			}
			// Unlock runs after the log whether or not the purchase succeeded.
			Scene.Unlock();

		});
	}

	void OnClickClose()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate);
		Scene.ClosePopup("StorePopup", null);
	}

	void OnChangedItem(PriveLio.InventoryItem item,int count)
	{
		SetText ();
	}

	void SetText()
	{
		int count = PriveLio.Wallet.GetItemCount ("bunnycoin");
		// "#,###" formats 0 as an empty string, hence the "0" case; 1500 shows as "1,500" with a
		// comma separator.
		coincount.text = count == 0 ? "0" : string.Format("{0:#,###}",count);
	}

	void OnEscape()
	{
		Scene.ClosePopup("StorePopup", null);
	}


}
