/*
 * Asks to unlock a package with coins. The Package passed in supplies the number of stars still
 * missing and the coin price. Buying spends the coins and closes with true. When coins are short,
 * it opens the store and leaves this popup open. Close and escape return false.
 */
using Data;

using PriveLio;
using Holoville.HOTween;

using UnityEngine;

using UnityEngine.UI;

using TMPro;

using PopUpOption = EasyPopupController.PopUpOption;


public class EpisodeUnlockPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject curtain;

    public TextMeshPro text;
    public TextMeshPro price;
    private Package package;

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("popup_in", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);

        package = (Package)param;
        // Stars still missing are the package requirement minus the player's current star total; a
        // player already above the requirement sees a negative number.
        text.text = (package.unLockStarCount - DataContainer<Root>.Data.StarCount()).ToString();
        // The "#,###" pattern turns 0 into an empty string, so zero is written out directly; 1500
        // becomes "1,500" using the culture's group separator.
        price.text = package.unLockCoinCount == 0 ? "0" : string.Format("{0:#,###}", package.unLockCoinCount);
    }

    public void OnLeavePopup()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("popup_out", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);
    }

    private void OnClickClose()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);
        Scene.ClosePopup("EpisodeUnlockPopup", false);
    }
    
    private void OnClickBuy()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);

        // The check is strictly greater than, so a balance equal to the price is enough.
        if (package.unLockCoinCount > Wallet.GetItemCount("bunnycoin"))
        {        
            Scene.ShowPopup("StorePopup");
            return;
        }

        // Coins are spent before the popup closes with true.
        Wallet.Use("bunnycoin", package.unLockCoinCount, null);

        Scene.ClosePopup("EpisodeUnlockPopup", true);
    }

    private void OnClickStore()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play("common_button", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);
        Scene.ShowPopup("StorePopup");   
    }

    private void OnEscape()
    {
        Scene.ClosePopup("EpisodeUnlockPopup", false);
    }
}
