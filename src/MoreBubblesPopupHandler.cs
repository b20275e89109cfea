/*
 * Sells a fixed 30-coin purchase whose reward is left to the opener: ClosePopup returns true when
 * the coins were spent and false when the popup was closed. While the popup is open it listens to
 * wallet changes to keep the coin label current, and it removes that listener when it leaves.
 */
using UnityEngine;
using TMPro;

public class MoreBubblesPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject curtain;
    public TextMeshPro name;
    public TextMeshPro text;
    public TextMeshPro coinCount;

    public void DoDataExchange()
    {

    }

    public void OnEnterPopup(object param)
    {
        SoundManager.Instance.Play("popup_in", Director.Instance.volumeRate);
        // This first value is plain concatenation with no grouping, for example "1234". Later
        // refreshes through SetText format it as "1,234".
        coinCount.text = PriveLio.Wallet.GetItemCount("bunnycoin") + "";
        PriveLio.Wallet.itemChangedCallback += OnChangedItem;
    }

	public void OnLeavePopup()
    {
        SoundManager.Instance.Play("popup_out", Director.Instance.volumeRate);
        PriveLio.Wallet.itemChangedCallback -= OnChangedItem;
    }


    void OnClickItem()
    {
        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate);
        // The cost of 30 is both checked and spent here. With fewer coins the coin store opens,
        // and its close callback updates the label.
        if (PriveLio.Wallet.GetItemCount("bunnycoin") < 30)
        {
            Scene.ShowPopup("StorePopup", null, delegate(object close) { coinCount.text = PriveLio.Wallet.GetItemCount("bunnycoin") + ""; });
        }
        else
        {
            PriveLio.Wallet.Use("bunnycoin", 30);
            // The true result tells the opener that the 30 coins were taken.
            Scene.ClosePopup("MoreBubblesPopup", true);
        }
    }

    void OnClickClose()
    {
        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate);
        Scene.ClosePopup("MoreBubblesPopup", false);
    }

    void OnClickStore()
    {
        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate);
        Scene.ShowPopup("StorePopup");
    }

    void OnChangedItem(PriveLio.InventoryItem item, int count)
    {
        SetText();
    }

    void SetText()
    {
        // The "#,###" format renders zero as an empty string, so zero is written out as "0".
        int coins = PriveLio.Wallet.GetItemCount("bunnycoin");
        coinCount.text = (coins == 0) ? "0" : string.Format("{0:#,###}", coins);
    }

    void OnEscape()
    {
        Scene.ClosePopup("MoreBubblesPopup", false);
    }
}
