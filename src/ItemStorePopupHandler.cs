/*
 * Shows the store popup for one bubble booster, which is picked by the BubbleItems value passed to
 * OnEnterPopup. It sells a pack of 1 or 3 for bunnycoins. OnEnterPopup fills the labels, icons and
 * the two prices and subscribes to wallet changes so the coin label stays current, and
 * OnLeavePopup removes that subscription. If a buy button is pressed without enough coins, the
 * coin store opens instead, and the coin label is refreshed when it closes.
 */
using UnityEngine;
using TMPro;

public class ItemStorePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject curtain;
    public TextMeshPro name;
    public TextMeshPro text;
    public TextMeshPro coinCount;
    /// <summary>
    /// Index 0 is the price of a single item and index 1 the price of the three-pack. OnEnterPopup
    /// sets both for the chosen booster before either buy handler reads them.
    /// </summary>
    private int[] itemPrices = new int[] { 15, 40 };
    public TextMeshPro price1;
    public TextMeshPro price2;
    public TextMeshPro salePrice;
    public tk2dSprite icon;
    BubbleItems item;
    /// <summary>
    /// This is the wallet key that gets credited on purchase, and it is also the name sent in the
    /// purchase event.
    /// </summary>
    string storeItemName = "rainbow";
    public tk2dSprite smallicon1;
    public tk2dSprite smallicon2;
    public tk2dSprite bg;

    public void DoDataExchange()
    {

    }

    public void OnEnterPopup(object param)
    {
        SoundManager.Instance.Play("popup_in", Director.Instance.volumeRate);
        // The param must be a boxed BubbleItems, otherwise this cast throws. A value that matches
        // no branch below keeps the names, prices and icons left from the last opening, or the
        // field defaults on the first opening.
        item = (BubbleItems)param;
        int coins = PriveLio.Wallet.GetItemCount("bunnycoin");
        // The "#,###" format turns zero into an empty string, so zero is written as "0" by hand.
        // For example, 1234 becomes "1,234", with the group separator of the current culture.
        coinCount.text = (coins == 0) ? "0" : string.Format("{0:#,###}", coins);
        // Blue is the default background, and only the Rainbow branch below replaces it with
        // violet.
        bg.spriteName = "bg_item_blue";

        if (item == BubbleItems.Rainbow)
        {
            name.text = "Rainbow bubble";
            text.text = "Rainbow Bubbles\ncan be matched\nwith any colors!";
            itemPrices = new int[] { 15, 40 };
            icon.spriteName = "booster_rainbow";
            smallicon1.spriteName = "booster_rainbow";
            smallicon2.spriteName = "booster_rainbow";
            storeItemName = "rainbow";
            bg.spriteName = "bg_item_violet";
        }
        else if (item == BubbleItems.Superguide)
        {
            name.text = "Super guide";
            text.text = "The Super Guide\ngives you more\nprecise aiming!";
            itemPrices = new int[] { 25, 70 };
            icon.spriteName = "booster_super-guide";
            smallicon1.spriteName = "booster_super-guide";
            smallicon2.spriteName = "booster_super-guide";
            storeItemName = "superguide";
        }
        else if (item == BubbleItems.Fire)
        {
            name.text = "Fire bubble";
            text.text = "Fire explodes\nwhen popped!";
            itemPrices = new int[] { 10, 25 };
            icon.spriteName = "booster_fire-ball";
            smallicon1.spriteName = "booster_fire-ball";
            smallicon2.spriteName = "booster_fire-ball";
            storeItemName = "fire";
        }
        else if (item == BubbleItems.Lightning)
        {
            name.text = "Lightning bubble";
            text.text = "Lightning remove\na row of bubbles\nwhen popped!";
			itemPrices = new int[] { 10, 25 };
            icon.spriteName = "booster_lightning";
            smallicon1.spriteName = "booster_lightning";
            smallicon2.spriteName = "booster_lightning";
            storeItemName = "lightning";
        }
        else if (item == BubbleItems.Firecracker)
        {
            name.text = "Firecracker bubble";
            text.text = "Firecracker remove\n5 bubbles vertically\nwhen popped!";
            itemPrices = new int[] { 10, 25 };
            icon.spriteName = "booster_fire-cracker";
            smallicon1.spriteName = "booster_fire-cracker";
            smallicon2.spriteName = "booster_fire-cracker";
            storeItemName = "firecracker";
        }

        // The sale label shows three times the single price. For Rainbow that is 15 * 3 = 45, next
        // to the three-pack price of 40.
        salePrice.text = string.Format("{0}", itemPrices[0] * 3);
        price1.text = string.Format("{0}", itemPrices[0]);
        price2.text = string.Format("{0}", itemPrices[1]);

        // This subscription must be paired with the removal in OnLeavePopup, or the handler keeps
        // receiving wallet changes after the popup is gone.
        PriveLio.Wallet.itemChangedCallback += OnChangedItem;
    }

    public void OnLeavePopup()
    {
        SoundManager.Instance.Play("popup_out", Director.Instance.volumeRate);
        PriveLio.Wallet.itemChangedCallback -= OnChangedItem;
    }

    void OnClickItem1()
    {
        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate);
        // With too few coins nothing is bought. The coin store opens, and its close callback
        // redraws the coin label so a top-up shows at once.
        if (PriveLio.Wallet.GetItemCount("bunnycoin") < itemPrices[0])
        {
            Scene.ShowPopup("StorePopup", null, delegate(object close) {
                int coins = PriveLio.Wallet.GetItemCount("bunnycoin");
                coinCount.text = (coins == 0) ? "0" : string.Format("{0:#,###}", coins);
            });
        }
        else
        {
            // The item is credited first, and then the price is taken in coins. Each wallet change
            // also fires OnChangedItem, which refreshes the label.
            PriveLio.Wallet.Gain(storeItemName, 1);
            PriveLio.Wallet.Use("bunnycoin", itemPrices[0]);

            DWATTHelper.logEvent("Buy_Item", new System.Object[] { storeItemName, "1" });

            Scene.ClosePopup("ItemStorePopup");
        }
    }
    void OnClickItem2()
    {
        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate);
        // This is the same flow as OnClickItem1, but it checks itemPrices[1] and credits 3 items.
        // For example, a Fire three-pack costs 25 coins.
        if (PriveLio.Wallet.GetItemCount("bunnycoin") < itemPrices[1])
        {
            Scene.ShowPopup("StorePopup", null, delegate (object close) {
                int coins = PriveLio.Wallet.GetItemCount("bunnycoin");
                coinCount.text = (coins == 0) ? "0" : string.Format("{0:#,###}", coins);
            });
        }
        else
        {
            PriveLio.Wallet.Gain(storeItemName, 3);
            PriveLio.Wallet.Use("bunnycoin", itemPrices[1]);

            DWATTHelper.logEvent("Buy_Item", new System.Object[] { storeItemName, "3" });

            Scene.ClosePopup("ItemStorePopup");
        }
    }

    void OnClickClose()
    {
        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate);
        Scene.ClosePopup("ItemStorePopup");
    }

    /// <summary>
    /// Opens the coin store without a close callback. Coin changes made there still reach the label
    /// through the wallet subscription.
    /// </summary>
    void OnClickStore()
    {
        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate);
        Scene.ShowPopup("StorePopup");
    }

    /// <summary>
    /// Both arguments are ignored. Any item change triggers a full reread of the coin balance.
    /// </summary>
    void OnChangedItem(PriveLio.InventoryItem item, int count)
    {
        SetText();
    }

    void SetText()
    {
        int coins = PriveLio.Wallet.GetItemCount("bunnycoin");
        coinCount.text = (coins == 0) ? "0" : string.Format("{0:#,###}", coins);
    }

    void OnEscape()
    {
        Scene.ClosePopup("ItemStorePopup");
    }
}
