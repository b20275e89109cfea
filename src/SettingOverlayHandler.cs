/*
 * Runs a settings overlay with a button tray that slides open and shut. OnEnterUIOveray refreshes
 * the coin and star labels, collapses the tray and subscribes to wallet item changes to keep the
 * coin label current; OnLeaveUIOveray removes that subscription. OpenAnimation toggles isOpened
 * and starts the open or close coroutine, and curtain stays active while the items slide. The
 * toggle handlers flip a stored option, save it, apply it and redraw the icons through SetBtn.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

public class SettingOverlayHandler : MonoBehaviour, IHandlerBase, IUIOverlay
{
    [SerializeField] private Camera cam;
    /// <summary>
    /// Active only while an open or close coroutine is running.
    /// </summary>
    [SerializeField] private GameObject curtain;

    public GameObject top;
    public GameObject bottom;

    public GameObject bigclose;

    public tk2dSprite menu;
    public tk2dSprite bgm;
    public tk2dSprite sfx;
    public tk2dSprite notice;
    public TMPro.TextMeshPro coincount;
    public TMPro.TextMeshPro starcount;

    /// <summary>
    /// Tray buttons; when opening, item i slides (i+1)*1.7 units right, so the first moves 1.7 and
    /// the third moves 5.1.
    /// </summary>
    public GameObject[] items;

    /// <summary>
    /// Flipped by OpenAnimation as soon as a coroutine starts, not when the slide finishes.
    /// </summary>
    public bool isOpened;

    public tk2dSprite bgmIcon;
    public tk2dSprite sfxIcon;
    public tk2dSprite noticeIcon;

    void Update()
    {
        
    }

    public void DoDataExchange()
    {
       
    }

    public void OnEnterUIOveray(object param)
    {
        BunnyBannerAnchor.SetBottomPosition(bottom);
        SetText();
        SetStarCount();
        InitBtn();
        // Paired with the removal in OnLeaveUIOveray; each entry adds one subscription.
        PriveLio.Wallet.itemChangedCallback += OnChangedItem;
    }

    public void OnLeaveUIOveray()
    {
        PriveLio.Wallet.itemChangedCallback -= OnChangedItem;
    }

    /// <summary>
    /// Hides the buttons without moving them; their positions are reset by the close slide, not
    /// here.
    /// </summary>
    private void InitBtn()
    {
        for(int i=0; i<items.Length; i++)
        {
            items[i].SetActive(false);
        }
        bigclose.SetActive(false);
    }

    private void OpenAnimation()
    {
        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate, 1f, false);
        if(isOpened == false)
        {
            StartCoroutine(CoBtnOpenAnimation());
            isOpened = true;
        }
        else
        {
            // After the slide back, items and curtain are hidden, which leaves the tray as InitBtn
            // sets it.
            StartCoroutine(CoBtnCloseAnimation(()=>{
                InitBtn();
                curtain.SetActive(false);
            }));
            isOpened = false;
        }
    }

    IEnumerator CoBtnOpenAnimation()
    {
        
        curtain.SetActive(true);
        bigclose.SetActive(true);
        

        for(int i=0; i<items.Length; i++)
        {
            items[i].SetActive(true);
        }
        // Icons are refreshed as the tray appears, so they show the current option values.
        SetBtn();

        for(int i=0; i<items.Length; i++)
        {
            // Each target is relative to the item's position at this moment.
            HOTween.To(items[i].transform, 0.2f, new TweenParms().Prop("localPosition",items[i].transform.localPosition +Vector3.right*(i+1)*1.7f));

        }
        yield return new WaitForSeconds(0.2f);

        curtain.SetActive(false);
    }

    IEnumerator CoBtnCloseAnimation(System.Action end)
    {
        curtain.SetActive(true);
        

        for(int i=0; i<items.Length; i++)
        {
            // Every item returns to the menu sprite's x and y but keeps its own z.
            Vector3 position = menu.transform.localPosition;
            position.z = items[i].transform.localPosition.z;
            HOTween.To(items[i].transform, 0.2f, new TweenParms().Prop("localPosition",position));
        }

        // Waits the 0.2 s tween length, so end hides the items only after they arrive.
        yield return new WaitForSeconds(0.2f);
        
        bigclose.SetActive(false);

        if(end != null)
        {
            end();
        }

        curtain.SetActive(false);
    }

    private void OnClickSettingBgm()
    {
        // The option is flipped and saved before Director applies it and SetBtn redraws the icon;
        // the sfx handler follows the same order.
        DataContainer<Data.Root>.Data.options.record.bgm = !DataContainer<Data.Root>.Data.options.record.bgm;
        DataContainer<Data.Root>.Data.options.SaveContext();
        Director.Instance.BGMSetting();
        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate, 1f, false);
        SetBtn();
    }

    private void OnClickSettingSfx()
    {
        DataContainer<Data.Root>.Data.options.record.sfx = !DataContainer<Data.Root>.Data.options.record.sfx;
        DataContainer<Data.Root>.Data.options.SaveContext();
        Director.Instance.SFXSetting();
        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate, 1f, false);
        SetBtn();
    }

    private void OnClickSettingNotice()
    {
        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate, 1f, false);
        DataContainer<Data.Root>.Data.options.record.notice = !DataContainer<Data.Root>.Data.options.record.notice;
        DataContainer<Data.Root>.Data.options.SaveContext();
        // Turning notices on registers local alarms and enables remote notifications; turning them
        // off clears both.
        if(DataContainer<Data.Root>.Data.options.record.notice == true)
        {
            BunnyPopAlarm.RegisterAlarm();
            PriveLio.Context.RemoteNotification.SetRemote(true);
        }
        else
        {
            BunnyPopAlarm.AllUnRegister();
            PriveLio.Context.RemoteNotification.SetRemote(false);
        }
        SetBtn();
    }

    private void OnClickFeedBack()
    {
        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate, 1f, false);
        PriveLio.NativeInterface.SendFeedback("contact@studio.example", null);
        // With the tray open, this toggle closes it.
        OpenAnimation();
    }

    private void OnClickExit()
    {
        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate, 1f, false);
        bigclose.SetActive(false);
        // The scene change is requested before the tray's close toggle starts.
        Scene.ChangeTo("MainScene", null);
        OpenAnimation();
    }

    private void OnClickStore()
    {
        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate, 1f, false);
        Scene.QueuePopup("StorePopup");
    }

    private void OnClickLevelClear()
    {
        ((Component)Scene.CurrentScene()).SendMessage("LevelClear");
    }

    private void OnClickStarChange()
    {
        ((Component)Scene.CurrentScene()).SendMessage("StarChange");
    }

    private void SetBtn()
    {
        bgmIcon.spriteName = DataContainer<Data.Root>.Data.options.record.bgm == true? "icon_bgm_on" : "icon_bgm_off";
        sfxIcon.spriteName = DataContainer<Data.Root>.Data.options.record.sfx == true? "icon_sfx_on" : "icon_sfx_off";
        noticeIcon.spriteName = DataContainer<Data.Root>.Data.options.record.notice == true? "icon_noti_on" : "icon_noti_off";
    }

    void OnChangedItem(PriveLio.InventoryItem item, int count)
    {
        SetText();
    }

    private void SetText()
    {
        int currentCoin = PriveLio.Wallet.GetItemCount("bunnycoin");
        // The #,### format yields an empty string for zero, hence the explicit "0"; 12345 becomes
        // 12,345 where the culture uses commas.
        coincount.text = currentCoin == 0 ? "0": string.Format("{0:#,###}",currentCoin);
    }

    private void SetStarCount()
    {
        int starCount = DataContainer<Data.Root>.Data.StarCount();
        starcount.text = starCount == 0 ?"0":string.Format("{0:#,###}",starCount);
    }
}
