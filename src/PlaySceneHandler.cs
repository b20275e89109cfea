/*
 * Runs the bubble-shooter play screen: it sizes the board to the screen, dresses the background
 * for the package theme, loads the current level into puzzleCtrl and shows the item buttons that
 * level allows. OnEnterScene subscribes to puzzleCtrl's events and the Wallet item callback, and
 * OnLeaveScene must remove the same handlers. Item buttons turn the loaded bubble into a special
 * bubble, spending or refunding one wallet item each time. Puzzle events drive chains of popups:
 * clear leads to the clear ribbon, then the clear popup, then a level move or replay; fail leads
 * to the continue, fail and ready popups. Stage analytics start in LoadLevel and end through
 * DwattEnd, guarded by a static flag.
 */
using Holoville.HOTween;
using PriveLio;
using UnityEngine;
using Data;

public class PlaySceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
    /// <summary>
    /// Used for its tk2dCamera screen extents when scaling the ground sprite, and passed to the
    /// tutorial popup.
    /// </summary>
    [SerializeField]
    Camera cam;
    [SerializeField]
    GameObject curtain;
    public PuzzleCtrl puzzleCtrl;
    public GameObject board;
    public GameObject top;
    public GameObject shooter;
	public GameObject leftLine;
	public GameObject rightLine;
	/// <summary>
	/// Moves left. It is set from the level's moveCount on load and replay, then updated by
	/// puzzleCtrl's remain-count events.
	/// </summary>
	public TMPro.TextMeshPro remainCount;
    /// <summary>
    /// Item buttons. DoDataExchange hides all five, then shows only those listed in the level's
    /// boardCondition.item and moves each onto its slot.
    /// </summary>
    public tk2dSprite lightning;
    public tk2dSprite firecracker;
    public tk2dSprite fire;
    public tk2dSprite superguide;
    public tk2dSprite rainbow;

    /// <summary>
    /// Count backgrounds, dimmed or restored together with their button in SetItemActive.
    /// </summary>
    public tk2dSprite lightningCountBg;
    public tk2dSprite firecrackerCountBg;
    public tk2dSprite fireCountBg;
    public tk2dSprite superguideCountBg;
    public tk2dSprite rainbowCountBg;

    /// <summary>
    /// Count labels show the wallet count, or "+" when the player has none.
    /// </summary>
    public TMPro.TextMeshPro lightningCount;
    public TMPro.TextMeshPro firecrackerCount;
    public TMPro.TextMeshPro fireCount;
    public TMPro.TextMeshPro superguideCount;
    public TMPro.TextMeshPro rainbowCount;
    /// <summary>
    /// Extra-moves button, visible only while 1 to 10 moves remain and hidden once clearing starts.
    /// </summary>
    public GameObject addMove;
    /// <summary>
    /// Placeholder per item slot. DoDataExchange reads indexes 0 to 2, so at least three entries
    /// are needed.
    /// </summary>
    public GameObject[] itemNone;
	public GameObject bottom;
	/// <summary>
	/// Background pieces placed at the screen corners and edges in SetBgPosition, with sprites
	/// chosen by theme.
	/// </summary>
	public tk2dSprite leftdownbg;
	public tk2dSprite rightdownbg;
	public tk2dSprite centerbg;
	public tk2dSprite bottombg;
	public tk2dSprite leftupbg;
	public tk2dSprite rightupbg;
	public tk2dSprite leftbg;
	public tk2dSprite rightbg;
	public tk2dSprite light;
	/// <summary>
	/// Shadow sprites whose sprite name is swapped per theme.
	/// </summary>
	public tk2dSprite[] shadows;
	/// <summary>
	/// Targets for the tutorial arrow when the tutorial's arrowType is "mission" or "box".
	/// </summary>
	public GameObject missionTutorialPosition;
	public GameObject boxTutorialPosition;
    /// <summary>
    /// Level taken from DataContainer in DoDataExchange. Its record fields are edited on clear and
    /// written with SaveContext.
    /// </summary>
    Data.Level currentlevel;
    /// <summary>
    /// Set from the scene parameter. In edit mode, records are not updated, tutorials are skipped
    /// and exits return to EditScene.
    /// </summary>
    bool isEdit;
    /// <summary>
    /// Static, so it is shared across scene instances. DwattStart sets it and DwattEnd clears it,
    /// so each started stage sends one end event even though DwattEnd can run several times.
    /// </summary>
    static bool isProgressLevel = false;
    bool isPlay;
    /// <summary>
    /// Grows by the frame time only while isPlay is true.
    /// </summary>
    float playTime;
    /// <summary>
    /// Ball swaps in the current attempt. LoadLevel resets it and DwattEnd reports it.
    /// </summary>
    int ballChangeCount = 0;
	private void Update()
    {
        if (isPlay)
        {
            playTime += Time.deltaTime;
        }
    }

	/// <summary>
	/// Reads the current level, fits the board to the screen, places the side lines, shooter and
	/// background, then loads the level and sets up the item slots. OnCloseClearPopup calls it
	/// again in edit mode after moving to the next level.
	/// </summary>
	public void DoDataExchange()
    {
        currentlevel = DataContainer<Data.Root>.Data.currentLevel;
        Director.Instance.BGMSetting();

        Vector2 screenSize = BunnyBannerAnchor.GetScreenSize();
        // Scale is first fitted to the width, then reduced if the board would be too tall. For
        // example, with a screen of 9 by 16, width 10 and height 20, the scale starts at 0.9; 0.9
        // × 0.866 × 20 ≈ 15.6 is more than 12, so the scale becomes 12 / 17.32 ≈ 0.69.
        float scale = screenSize.x / Coordinate.width;
        if (scale * 0.866f * Coordinate.height > screenSize.y - 4)
            scale = (screenSize.y - 4) / (0.866f * Coordinate.height);
		// Rows are spaced 0.866 of a column width.
		Coordinate.sizeX = 1 * scale;
		Coordinate.sizeY = 0.866f * scale;

		// The side lines sit half the scaled board width on each side of the centre.
		leftLine.transform.localPosition = Vector3.left * (Coordinate.sizeX * Coordinate.width / 2);
		rightLine.transform.localPosition = Vector3.right * (Coordinate.sizeX * Coordinate.width / 2);
		// The shooter sits 14 row heights below the board origin. SetBgPosition reads this
		// position, so it must run after this line.
		shooter.transform.localPosition = new Vector3(0, board.transform.localPosition.y - Coordinate.sizeY * 14, 0);
		SetBgPosition();

		// LoadLevel also calls SetItemActive, which dims buttons according to the bubble
		// puzzleCtrl has just loaded.
		LoadLevel();
        SetItemCounts();
        lightning.gameObject.SetActive(false);
        firecracker.gameObject.SetActive(false);
        fire.gameObject.SetActive(false);
        superguide.gameObject.SetActive(false);
        rainbow.gameObject.SetActive(false);
        addMove.SetActive(false);

        // A slot shows its placeholder when the level lists fewer items than its index or lists
        // none. Otherwise the matching item sprite is shown and moved onto the placeholder's
        // position.
        for (int i = 0; i < 3; i++)
        {
            itemNone[i].SetActive(false);
            if (currentlevel.boardCondition.item.Length <= i || currentlevel.boardCondition.item[i] == (int)BubbleItems.none)
            {
                itemNone[i].SetActive(true);
            }
            else
            {
                GameObject item = null;
                if (currentlevel.boardCondition.item[i] == (int)BubbleItems.Lightning)
                    item = lightning.gameObject;
                if (currentlevel.boardCondition.item[i] == (int)BubbleItems.Firecracker)
                    item = firecracker.gameObject;
                if (currentlevel.boardCondition.item[i] == (int)BubbleItems.Fire)
                    item = fire.gameObject;
                if (currentlevel.boardCondition.item[i] == (int)BubbleItems.Superguide)
                    item = superguide.gameObject;
                if (currentlevel.boardCondition.item[i] == (int)BubbleItems.Rainbow)
                    item = rainbow.gameObject;
                item.SetActive(true);
                item.transform.position = itemNone[i].transform.position;
            }
        }

        remainCount.text = currentlevel.clearCondition.moveCount.ToString();
    }

    /// <summary>
    /// The parameter is cast to bool, so it must be a boxed bool. Edit mode sets minComboLevel to
    /// -1 and play mode sets it to 21.
    /// </summary>
    public void OnEnterScene(object param)
    {
        isEdit = (bool)param;
        if (isEdit)
        {
            puzzleCtrl.minComboLevel = -1;
        }
        else
        {
            puzzleCtrl.minComboLevel = 21;
        }
        // Each subscription here has a matching removal in OnLeaveScene.
        // Wallet.itemChangedCallback is static, so a missed removal would keep calling this
        // handler after the scene is left.
        puzzleCtrl.onPuzzleClearStart += OnClearStart;
        puzzleCtrl.onPuzzleClear += OnClear;
        puzzleCtrl.onPuzzleFail += OnFail;
        puzzleCtrl.onMoveCount += OnMoveCount;
        puzzleCtrl.onRemainCount += OnRemainCount;
        puzzleCtrl.onClearRemainCount += OnClearRemainCount;
        puzzleCtrl.onPuzzleReady += OnPuzzleReady;
		puzzleCtrl.onItemReset += SetItemActive;
        puzzleCtrl.onUseItem += OnUseItem;
        Wallet.itemChangedCallback += OnChangedItem;
    }

    /// <summary>
    /// Removes every handler added in OnEnterScene, then switches the music back to the main theme.
    /// </summary>
    public void OnLeaveScene()
    {
        puzzleCtrl.onPuzzleClearStart -= OnClearStart;
        puzzleCtrl.onPuzzleClear -= OnClear;
        puzzleCtrl.onPuzzleFail -= OnFail;
        puzzleCtrl.onMoveCount -= OnMoveCount;
        puzzleCtrl.onRemainCount -= OnRemainCount;
        puzzleCtrl.onClearRemainCount -= OnClearRemainCount;
        puzzleCtrl.onPuzzleReady -= OnPuzzleReady;
        puzzleCtrl.onItemReset -= SetItemActive;
        puzzleCtrl.onUseItem -= OnUseItem;
        Wallet.itemChangedCallback -= OnChangedItem;
        Director.Instance.bgmName = "bg_maintheme";
        Director.Instance.BGMSetting();
    }

	/// <summary>
	/// The ground is placed 1.5 units below the shooter and scaled to the screen width. The corner
	/// pieces sit at the screen corners, and the side pieces sit at the ground's height.
	/// </summary>
	private void SetBgPosition()
    {
		//aspect Ratio에 맞게 bg 크기 조절
		Vector2 screenSize = BunnyBannerAnchor.GetScreenSize2();

        // GetScreenSize2 is used here, while DoDataExchange uses GetScreenSize for the board
        // scale.
        Vector3 pos = bottombg.transform.position;
		pos.y = shooter.transform.position.y - 1.5f;
		bottombg.transform.position = pos;

		leftdownbg.transform.position = new Vector3(-(screenSize.x / 2), -(screenSize.y / 2), leftdownbg.transform.position.z);
        rightdownbg.transform.position = new Vector3(screenSize.x / 2, -(screenSize.y / 2), leftdownbg.transform.position.z);
        leftupbg.transform.position = new Vector3(-(screenSize.x / 2), (screenSize.y / 2), leftdownbg.transform.position.z);
        rightupbg.transform.position = new Vector3(screenSize.x / 2, (screenSize.y / 2), leftdownbg.transform.position.z);
		leftbg.transform.position = new Vector3(-(screenSize.x / 2), pos.y, leftbg.transform.position.z);
		rightbg.transform.position = new Vector3(screenSize.x / 2, pos.y, leftbg.transform.position.z);

		// An empty or null theme falls back to "ocean". Any other theme name matches neither
		// branch and leaves the sprites as they are.
		string theme = string.IsNullOrEmpty(DataContainer<Data.Root>.Data.currentPackage.theme) ? 
					   "ocean" : DataContainer<Data.Root>.Data.currentPackage.theme;
		if (theme.Equals("forest"))
        {
            centerbg.spriteName = "bg_distant-view_forest";
            leftbg.gameObject.SetActive(true);
            rightbg.gameObject.SetActive(true);
			leftupbg.spriteName = "bg_top_forest";
			rightupbg.spriteName = "bg_top_forest";
			bottombg.spriteName = "bg_ground_forest";
			leftdownbg.spriteName = "bg_front_forest";
			rightdownbg.spriteName = "bg_front_forest";
			// The forest theme uses the same sprite on both sides, so the right pieces are turned
			// around the y axis. The ocean theme has separate left and right art and resets them
			// to identity.
			rightupbg.transform.localRotation = new Quaternion(0, 180, 0, 0);
			rightdownbg.transform.localRotation = new Quaternion(0, 180, 0, 0);
			light.gameObject.SetActive(true);
			for(int i=0; i<shadows.Length; i++)
		  	{
				shadows[i].spriteName = "shadow_forest";
	 		}
	 	}
        else if (theme.Equals("ocean"))
        {
			centerbg.spriteName = "bg_distant-view_ocean";
            leftbg.gameObject.SetActive(false);
            rightbg.gameObject.SetActive(false);
			leftupbg.spriteName = "bg_center-l_ocean";
			rightupbg.spriteName = "bg_center-r_ocean";
			bottombg.spriteName = "bg_ground_ocean";
			leftdownbg.spriteName = "bg_front-l_ocean";
			rightdownbg.spriteName = "bg_front-r_ocean";
			rightupbg.transform.localRotation = Quaternion.identity;
			rightdownbg.transform.localRotation = Quaternion.identity;
			light.gameObject.SetActive(false);
			for(int i=0; i<shadows.Length; i++)
		  	{
				shadows[i].spriteName = "shadow_ocean";
	 		}

        }

        // The scale is reset to one before measuring so the factor does not compound on repeated
        // calls. For example, bounds 8 units wide and extents 12 units wide give a scale of 1.5.
        bottombg.gameObject.transform.localScale = Vector3.one;
        var screenExtents = cam.GetComponent<tk2dCamera>().ScreenExtents;
        var bounds = GetRenderBound(bottombg.gameObject);
        bottombg.transform.localScale = bottombg.transform.localScale  * (screenExtents.width / bounds.size.x);
    }

    /// <summary>
    /// Merges the bounds of every renderer under the object. It starts from a zero-size box at the
    /// object's position, so the result always contains the pivot, and it keeps zero size when
    /// there are no renderers.
    /// </summary>
    Bounds GetRenderBound(GameObject go)
    {
        Bounds bounds = new Bounds(go.transform.position, Vector3.zero);
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
        foreach (Renderer rdr in renderers)
            bounds.Encapsulate(rdr.bounds);
        return bounds;
    }

    /// <summary>
    /// Counts the swap for analytics before asking puzzleCtrl to swap balls.
    /// </summary>
    void OnClickBallChange()
    {
        ballChangeCount++;
        puzzleCtrl.BallChange();
    }

    /// <summary>
    /// Toggle pattern shared by the item buttons. It acts only while the shooter is idle and the
    /// item is allowed. If the loaded bubble is already this item, it goes back to normal and the
    /// item is refunded. Otherwise one item is spent, or the store popup opens when none are owned.
    /// </summary>
    void OnClickLightning()
    {
        if (puzzleCtrl.shooterState != ShooterState.Idle)
            return;
        if (!IsActive(BubbleType.Lightning))
            return;
        SoundManager.Instance.Play("item_lightning", Director.Instance.volumeRate, 1);
        if (puzzleCtrl.currentBubbleType() == (int)(BubbleType.Lightning))
        {
            puzzleCtrl.BallNormal();
            Wallet.Gain("lightning", 1);
        }
        else if (Wallet.GetItemCount("lightning") > 0)
        {
            // Lightning makes a horizontal ball.
            puzzleCtrl.BallHorizontal();
            Wallet.Use("lightning", 1);
        }
        else
        {
            Scene.QueuePopup("ItemStorePopup", BubbleItems.Lightning);
        }
    }

    /// <summary>
    /// Same toggle as lightning, but the firecracker makes a vertical ball.
    /// </summary>
    void OnClickFirecracker()
    {
        if (puzzleCtrl.shooterState != ShooterState.Idle)
            return;
        if (!IsActive(BubbleType.Firecracker))
            return;
        SoundManager.Instance.Play("item_firecracker", Director.Instance.volumeRate, 1);
        if (puzzleCtrl.currentBubbleType() == (int)(BubbleType.Firecracker))
        {
            puzzleCtrl.BallNormal();
            Wallet.Gain("firecracker", 1);
        }
        else if (Wallet.GetItemCount("firecracker") > 0)
        {
            puzzleCtrl.BallVertical();
            Wallet.Use("firecracker", 1);
        }
        else
        {
            Scene.QueuePopup("ItemStorePopup", BubbleItems.Firecracker);
        }
    }

    /// <summary>
    /// Same toggle, converting the loaded bubble to a fire ball.
    /// </summary>
    void OnClickFire()
    {
        if (puzzleCtrl.shooterState != ShooterState.Idle)
            return;
        if (!IsActive(BubbleType.Fire))
            return;
        SoundManager.Instance.Play("item_fire",	Director.Instance.volumeRate, 1);

        if (puzzleCtrl.currentBubbleType() == (int)(BubbleType.Fire))
        {
            puzzleCtrl.BallNormal();
            Wallet.Gain("fire", 1);
        }
        else if (Wallet.GetItemCount("fire") > 0)
        {
            puzzleCtrl.BallFire();
            Wallet.Use("fire", 1);
        }
        else
        {
            Scene.QueuePopup("ItemStorePopup", BubbleItems.Fire);
        }
    }

    /// <summary>
    /// Same toggle, converting the loaded bubble to a rainbow ball.
    /// </summary>
    void OnClickRainbow()
    {
        if (puzzleCtrl.shooterState != ShooterState.Idle)
            return;
        if (!IsActive(BubbleType.Rainbow))
            return;
        SoundManager.Instance.Play("item_rainbow", Director.Instance.volumeRate, 1);

        if (puzzleCtrl.currentBubbleType() == (int)(BubbleType.Rainbow))
        {
            puzzleCtrl.BallNormal();
            Wallet.Gain("rainbow", 1);
        }
        else if (Wallet.GetItemCount("rainbow") > 0)
        {
            puzzleCtrl.BallRainbow();
            Wallet.Use("rainbow", 1);
        }
        else
        {
            Scene.QueuePopup("ItemStorePopup", BubbleItems.Rainbow);
        }
    }

    /// <summary>
    /// Superguide toggles the full aim guide rather than the bubble type, so IsActive is not
    /// consulted.
    /// </summary>
    void OnClickSuperguide()
    {
        if (puzzleCtrl.shooterState != ShooterState.Idle)
            return;
        // Once the full guide is on and has been used, it can no longer be switched off or
        // refunded.
        if (puzzleCtrl.isFullGuide && puzzleCtrl.useFullGuide)
            return;

        SoundManager.Instance.Play("item_superguide", Director.Instance.volumeRate,1);

        if (puzzleCtrl.isFullGuide)
        {
            puzzleCtrl.DisableFullGuide();
            Wallet.Gain("superguide", 1);
        }
        else if (Wallet.GetItemCount("superguide") > 0)
        {
            puzzleCtrl.FullGuide();
            Wallet.Use("superguide", 1);
        }
        else
        {
            Scene.QueuePopup("ItemStorePopup", BubbleItems.Superguide);
        }
    }

    /// <summary>
    /// Opens the extra-moves popup. A true result adds moves through Continue, the same path used
    /// after a failure.
    /// </summary>
    void OnClickAddMove()
    {
        if (puzzleCtrl.shooterState != ShooterState.Idle)
            return;

        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate,1);
        Scene.QueuePopup("MoreBubblesPopup", null, (isOk) =>
        {
            if ((bool)isOk)
                Continue();
        });
    }

    /// <summary>
    /// A true result from the menu only closes the analytics stage. The scene change is not made
    /// here.
    /// </summary>
    void OnClickMenu()
    {
        if (puzzleCtrl.shooterState != ShooterState.Idle)
            return;
        SoundManager.Instance.Play("common_button", Director.Instance.volumeRate,1);
        Scene.QueuePopup("MenuPopup", "PlayScene", (isBack) =>
        {
            if ((bool)isBack)
            {
                DwattEnd(false);
            }
        });
    }

    /// <summary>
    /// Returns true when the loaded bubble is not one of the four bubble items. If it is one, only
    /// that same item stays active, and none are active for a combo bubble. For example, with a
    /// Fire bubble loaded, IsActive(Fire) is true and IsActive(Lightning) is false.
    /// </summary>
    bool IsActive(BubbleType type)
    {
        if(puzzleCtrl.currentBubbleType() == (int)BubbleType.Lightning||
           puzzleCtrl.currentBubbleType() == (int)BubbleType.Firecracker||
           puzzleCtrl.currentBubbleType() == (int)BubbleType.Fire||
           puzzleCtrl.currentBubbleType() == (int)BubbleType.Rainbow)
        {
            if (puzzleCtrl.IsCurrentComboBubble())
                return false;

            if (puzzleCtrl.currentBubbleType() == (int)type)
                return true;
            else
                return false;
        }
        return true;
    }

    /// <summary>
    /// Greys buttons to half brightness when IsActive or the used-guide rule blocks them, and
    /// restores white otherwise. It runs on level load, on puzzleCtrl's item reset and on every
    /// wallet change.
    /// </summary>
    void SetItemActive()
    {
        if (!IsActive(BubbleType.Lightning))
        {
            lightning.color = new Color(0.5f, 0.5f, 0.5f, 1);
            lightningCountBg.color = new Color(0.5f, 0.5f, 0.5f, 1);
            lightningCount.color = new Color(0.5f, 0.5f, 0.5f, 1);
        }
        else
        {
            lightning.color = new Color(1, 1, 1, 1);
            lightningCountBg.color = new Color(1, 1, 1, 1);
            lightningCount.color = new Color(1, 1, 1, 1);
        }
        if (!IsActive(BubbleType.Firecracker))
        {
            firecracker.color = new Color(0.5f, 0.5f, 0.5f, 1);
            firecrackerCountBg.color = new Color(0.5f, 0.5f, 0.5f, 1);
            firecrackerCount.color = new Color(0.5f, 0.5f, 0.5f, 1);
        }
        else
        {
            firecracker.color = new Color(1, 1, 1, 1);
            firecrackerCountBg.color = new Color(1, 1, 1, 1);
            firecrackerCount.color = new Color(1, 1, 1, 1);
        }
        if (!IsActive(BubbleType.Fire))
        {
            fire.color = new Color(0.5f, 0.5f, 0.5f, 1);
            fireCountBg.color = new Color(0.5f, 0.5f, 0.5f, 1);
            fireCount.color = new Color(0.5f, 0.5f, 0.5f, 1);
        }
        else
        {
            fire.color = new Color(1, 1, 1, 1);
            fireCountBg.color = new Color(1, 1, 1, 1);
            fireCount.color = new Color(1, 1, 1, 1);
        }
        if (!IsActive(BubbleType.Rainbow))
        {
            rainbow.color = new Color(0.5f, 0.5f, 0.5f, 1);
            rainbowCountBg.color = new Color(0.5f, 0.5f, 0.5f, 1);
            rainbowCount.color = new Color(0.5f, 0.5f, 0.5f, 1);
        }
        else
        {
            rainbow.color = new Color(1, 1, 1, 1);
            rainbowCountBg.color = new Color(1, 1, 1, 1);
            rainbowCount.color = new Color(1, 1, 1, 1);
        }
        if(puzzleCtrl.isFullGuide  && puzzleCtrl.useFullGuide)
        {
            superguide.color = new Color(0.5f, 0.5f, 0.5f, 1);
            superguideCountBg.color = new Color(0.5f, 0.5f, 0.5f, 1);
            superguideCount.color = new Color(0.5f, 0.5f, 0.5f, 1);
        }
        else
        {
            superguide.color = new Color(1, 1, 1, 1);
            superguideCountBg.color = new Color(1, 1, 1, 1);
            superguideCount.color = new Color(1, 1, 1, 1);
        }
    }

    /// <summary>
    /// Any count above zero is shown as a number. Zero shows "+", hinting that tapping opens the
    /// store.
    /// </summary>
    void SetItemCounts()
    {
        lightningCount.text = (Wallet.GetItemCount("lightning")>0 ? Wallet.GetItemCount("lightning").ToString():"+") ;
        firecrackerCount.text = (Wallet.GetItemCount("firecracker") > 0 ? Wallet.GetItemCount("firecracker").ToString() : "+");
        fireCount.text = (Wallet.GetItemCount("fire") > 0 ? Wallet.GetItemCount("fire").ToString() : "+");
        superguideCount.text = (Wallet.GetItemCount("superguide") > 0 ? Wallet.GetItemCount("superguide").ToString() : "+");
        rainbowCount.text = (Wallet.GetItemCount("rainbow") > 0 ? Wallet.GetItemCount("rainbow").ToString() : "+");
    }

    void OnClearStart()
    {
        addMove.SetActive(false);
    }
    
    /// <summary>
    /// isMove is read before the record is marked clear, so it is true only on the first clear.
    /// </summary>
    void OnClear(ScoreInfo scoreInfo)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.StopBGM();
        bool isMove = !currentlevel.record.isClear;
        // In edit mode, the stars, score, unlock and achievement steps are skipped.
        if (!isEdit)
        {
            currentlevel.record.isClear = true;
            // Stars and best score keep the higher of the stored value and this run's value.
            currentlevel.record.starCount = currentlevel.record.starCount < scoreInfo.star ? scoreInfo.star : currentlevel.record.starCount;
            currentlevel.record.bestScore = currentlevel.record.bestScore < scoreInfo.score ? scoreInfo.score : currentlevel.record.bestScore;
            currentlevel.SaveContext();
            AchievementReporter.Star3Count();
            var nextLevel = LevelInfo.NextLevel(DataContainer<Data.Root>.Data.currentPackage, currentlevel);
            if(nextLevel != null)
            {
                nextLevel.record.locked = false;
                nextLevel.SaveContext ();
            }
        }
        // Marks the package clear once its last level is cleared. For example, with 20 levels, num
        // 19 gives 20 >= 20. This check also runs in edit mode.
        if (DataContainer<Data.Root>.Data.currentLevel.num + 1 >= DataContainer<Data.Root>.Data.currentPackage.levels.Length &&
            !DataContainer<Data.Root>.Data.currentPackage.record.isClear)
        {
            DataContainer<Data.Root>.Data.currentPackage.record.isClear = true;
            DataContainer<Data.Root>.Data.currentPackage.SaveContext();
            AchievementReporter.ClearPackage();
        }
        // The coin reward is paid only once per level. isGainReward is saved so later clears skip
        // it.
        if (currentlevel.boardCondition.rewardCoin > 0 && !currentlevel.record.isGainReward)
        {
            Wallet.Gain("bunnycoin", currentlevel.boardCondition.rewardCoin);
            currentlevel.record.isGainReward = true;
            currentlevel.SaveContext();
            currentlevel.isRewardAnimation = true;
        }

        SoundManager.Instance.Play("play_clear", Director.Instance.volumeRate, 1);
        // The clear popup chain continues in OnCloseClearRibbonPopup, which carries isMove and the
        // score.
        Scene.QueuePopup("ClearRibbonPopup", null, (isOk) =>
        {
            OnCloseClearRibbonPopup(isMove, scoreInfo);
        });

        DWATTHelper.logEvent("ClearMoveCount", puzzleCtrl.MoveCount.ToString(), "Level_" + (currentlevel.levelNumber + 1));
        DwattEnd(true, scoreInfo.star);
    }

    /// <summary>
    /// The continue popup receives the try count. A null or false answer leads to NoContinue.
    /// </summary>
    void OnFail()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.StopBGM();
        Scene.QueuePopup("ContinuePopup", puzzleCtrl.tryCount, (isContinue) =>
        {
            if (isContinue != null && (bool)isContinue)
            {
                // The try count is raised before moves are added.
                puzzleCtrl.tryCount++;
                Continue();
            }
            else
            {
                NoContinue();
            }
        });
    }

    void Continue()
    {
        // Restarts the music that OnClear or OnFail stopped, logs the continue, then adds moves.
        Director.Instance.BGMSetting();
        DWATTHelper.logEvent("Use_Item", "Continue","Level_" + (currentlevel.levelNumber + 1));
        puzzleCtrl.AddMove();
    }

    void NoContinue()
    {
        SoundManager.Instance.Play("play_fail", Director.Instance.volumeRate, 1);

        // The stage ends as failed before any choice is acted on. Replay goes to the ready popup;
        // otherwise the player returns to EditScene or LevelScene.
        Scene.QueuePopup("FailPopup", currentlevel, (isRePlay) =>
        {
            DwattEnd(false);
            if (isRePlay != null && (bool)isRePlay)
            {
                RePlay();
            }
            else if (isEdit)
            {
                Scene.ChangeTo("EditScene", null);
            }
            else
            {
                Scene.ChangeTo("LevelScene", new object[] { false, false });
            }
        });
    }

    /// <summary>
    /// On confirmation the level reloads, which starts a new analytics stage in LoadLevel and
    /// resets the moves label. A cancel leaves the scene.
    /// </summary>
    void RePlay()
    {
        Scene.QueuePopup("ReadyPopup", currentlevel, (isOk) =>
        {
            if (isOk != null && (bool)isOk)
            {
                LoadLevel();
                remainCount.text = currentlevel.clearCondition.moveCount.ToString();
            }
            else if (isEdit)
            {
                Scene.ChangeTo("EditScene", null);
            }
            else
            {
                Scene.ChangeTo("LevelScene", new object[] { false, false });
            }
        });

    }

	void LoadLevel()
    {
        // The first matching clear condition picks the music. If none matches, the previous
        // bgmName stays in place.
        if (currentlevel.clearCondition.isAllBurst)
            Director.Instance.bgmName = "bg_bunnytheme";
        else if (currentlevel.clearCondition.isGetBaby)
            Director.Instance.bgmName = "bg_bunnytheme";
        else if (currentlevel.clearCondition.isGetCarrot)
            Director.Instance.bgmName = "bg_bunnytheme";
        else if (currentlevel.clearCondition.isKillWolf)
            Director.Instance.bgmName = "bg_wolftheme";

        Director.Instance.BGMSetting();
        ballChangeCount = 0;
        puzzleCtrl.LoadLevel (currentlevel);
		addMove.SetActive(false);
		// The bottom bar is pinned to the screen bottom and then pushed 4 units down.
		// OnPuzzleReady slides it back up.
		BunnyBannerAnchor.SetBottomPosition(bottom);
		bottom.transform.position += Vector3.down * 4;
        SetItemActive();
        DwattStart();
    }

    /// <summary>
    /// The ready ribbon is shown at once rather than queued, and the game starts when it closes. At
    /// the same time the bottom bar tweens up 4 units over 0.5 seconds, undoing the offset from
    /// LoadLevel.
    /// </summary>
    private void OnPuzzleReady()
    {
        Scene.ShowPopup("ReadyRibbonPopup", null, (isClose) =>
        {
            puzzleCtrl.GameStart();
        });

        HOTween.To(bottom.transform, 0.5f, new TweenParms().Prop("position", bottom.transform.position + Vector3.up * 4));
    }

    /// <summary>
    /// Acts only when the move count is zero, showing the tutorial for this level outside edit
    /// mode.
    /// </summary>
    void OnMoveCount(int moveCount)
    {
        if (moveCount != 0)
            return;


        TutorialInfo.Tutorial info = TutorialInfo.GetTutorial(currentlevel.levelNumber + 1);
        if (info != null && !isEdit)
        {
            GameObject point = null;
            // The tutorial's arrowType picks the arrow target. An unknown type leaves the target
            // null.
            if (info.arrowType.Equals("point"))
            {
                point = puzzleCtrl.GetGridPointGameObject(info.point).gameObject;
            }
			else if(info.arrowType.Equals("mission"))
			{
				point = missionTutorialPosition;
			}
			else if(info.arrowType.Equals("box"))
			{
				point = boxTutorialPosition;
			}
			else if(info.arrowType.Equals("left"))
			{
				point = leftLine;
			}
			else if(info.arrowType.Equals("superguide"))
			{
				point = superguide.gameObject;
			}
			else if(info.arrowType.Equals("rainbow"))
			{
				point = rainbow.gameObject;
			}
			else if(info.arrowType.Equals("fire"))
			{
				point = fire.gameObject;
			}
			else if(info.arrowType.Equals("firecracker"))
			{
				point = firecracker.gameObject;
			}
			else if(info.arrowType.Equals("lightning"))
			{
				point = lightning.gameObject;
			}

            Scene.QueuePopup("TutorialPopup", new object[] { info, cam, point }, (isOk) =>
			{
				// After the "box" tutorial closes, a ball change is performed and counted as if
				// the player had tapped it.
				if(info.arrowType.Equals("box"))
				{
					OnClickBallChange();
				}
			});
        }
    }

    /// <summary>
    /// For example, a count of 10 shows the extra-moves button and the warning ribbon, 11 hides the
    /// button, and 0 hides it too.
    /// </summary>
    void OnRemainCount(int count)
    {
        remainCount.text = count.ToString();
        if (count <= 10 && count != 0)
            addMove.SetActive(true);
        else
            addMove.SetActive(false);

        if(count == 10)
        {
			Scene.ShowPopup("MoveLeftRibbonPopup");
        }
    }

    /// <summary>
    /// Used while clearing, when only the label changes and the extra-moves button is left
    /// untouched.
    /// </summary>
    void OnClearRemainCount(int count)
    {
        remainCount.text = count.ToString();
    }

    void OnCloseClearRibbonPopup(bool isMove, ScoreInfo scoreInfo)
    {
        // The popup returns an int that is cast to ClearType to decide the next step.
        Scene.QueuePopup("ClearPopup", new object[] { currentlevel, scoreInfo }, (object type) =>
        {
            OnCloseClearPopup((ClearType)((int)type), isMove);
        });
    }

    /// <summary>
    /// In edit mode, the last level (num &gt;= length − 1) returns to EditScene. Any other level
    /// advances currentLevel and reruns DoDataExchange on the next level without leaving the scene.
    /// </summary>
    void OnCloseClearPopup(ClearType type, bool isMove)
    {
        if (isEdit)
        {
            if (DataContainer<Data.Root>.Data.currentLevel.num >= DataContainer<Data.Root>.Data.currentPackage.levels.Length - 1)
            {
                Scene.ChangeTo("EditScene", null);
            }
            else
            {
                DataContainer<Data.Root>.Data.currentLevel = DataContainer<Data.Root>.Data.currentPackage.levels[DataContainer<Data.Root>.Data.currentLevel.num + 1];
                DoDataExchange();
            }
        }
        else
            MoveLevel(type, isMove);
    }

    /// <summary>
    /// MapMove and Close both open LevelScene, differing only in the second flag. Replay reopens
    /// the ready popup, and any other type does nothing.
    /// </summary>
    void MoveLevel(ClearType type, bool isMove)
    {
        if (type == ClearType.MapMove)
        {
            Scene.ChangeTo("LevelScene", new object[] { isMove, true });
        }
        else if (type == ClearType.Close)
        {
            Scene.ChangeTo("LevelScene", new object[] { isMove, false });
        }
        else if (type == ClearType.Replay)
        {
            RePlay();
        }
    }

    /// <summary>
    /// Any wallet change refreshes both the count labels and the dimming.
    /// </summary>
    void OnChangedItem(PriveLio.InventoryItem item, int count)
    {
        SetItemCounts();
        SetItemActive();
    }

    /// <summary>
    /// Item names arrive capitalised, as in "SuperGuide". Combos have no superguide counter, and an
    /// unknown name is only logged.
    /// </summary>
    void OnUseItem(string item, bool isCombo)
    {
        if (!isCombo)
        {
            DWATTHelper.logEvent("Use_Item", item, "Level_" + (currentlevel.levelNumber + 1));
            if (item.Equals("Rainbow"))
            {
                DataContainer<Data.Root>.Data.userdata.record.useItemRainbowCount++;
            }
            else if (item.Equals("Lightning"))
            {
                DataContainer<Data.Root>.Data.userdata.record.useItemLightningCount++;
            }
            else if (item.Equals("Firecracker"))
            {
                DataContainer<Data.Root>.Data.userdata.record.useItemFirecrackerCount++;
            }
            else if (item.Equals("Fire"))
            {
                DataContainer<Data.Root>.Data.userdata.record.useItemFireCount++;
            }
            else if (item.Equals("SuperGuide"))
            {
                DataContainer<Data.Root>.Data.userdata.record.useItemSuperguideCount++;
            }
        }
        else
        {
            DWATTHelper.logEvent("Combo_Item", item, "Level_" + (currentlevel.levelNumber + 1));
            if (item.Equals("Rainbow"))
            {
                DataContainer<Data.Root>.Data.userdata.record.useComboRainbowCount++;
            }
            else if (item.Equals("Lightning"))
            {
                DataContainer<Data.Root>.Data.userdata.record.useComboLightningCount++;
            }
            else if (item.Equals("Firecracker"))
            {
                DataContainer<Data.Root>.Data.userdata.record.useComboFirecrackerCount++;
            }
            else if (item.Equals("Fire"))
            {
                DataContainer<Data.Root>.Data.userdata.record.useComboFireCount++;
            }
        }
    }

    void DwattStart()
    {
        DWATTHelper.startStageEvent("Level_" + (currentlevel.levelNumber + 1));
        isProgressLevel = true;
    }

    /// <summary>
    /// The stage end is sent only while a stage is in progress, with stars on success and -1
    /// otherwise. The ball-change count is logged on every call.
    /// </summary>
    void DwattEnd(bool isSuccess, int starCount = -1)
    {
        if (isProgressLevel)
        {
            if (isSuccess)
            {
                DWATTHelper.endStageEvent(true, starCount);
            }
            else
            {
                DWATTHelper.endStageEvent(false, -1);
            }
            isProgressLevel = false;
        }

        DWATTHelper.logEvent("BallChangeCount", "Level_" + (currentlevel.levelNumber + 1), ballChangeCount);
    }


    /// <summary>
    /// On resume, time scale goes back to 1. If the play scene is showing with no popup and an idle
    /// shooter, aiming is turned off and the exit prompt opens.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause == false)
        {
            Time.timeScale = 1;
            if (Scene.IsPopupOpen() == false && Scene.CurrentScene() != null && Scene.CurrentSceneName().Equals("PlayScene")
                && puzzleCtrl.shooterState == ShooterState.Idle)
            {
                puzzleCtrl.SetAimDisable();
                ShowExitPopup();
            }
        }
    }

    /// <summary>
    /// The exit prompt opens only while the shooter is idle.
    /// </summary>
    void OnEscape()
    {
        if(puzzleCtrl.shooterState == ShooterState.Idle)
        ShowExitPopup();
    }

    /// <summary>
    /// A true result leaves to EditScene or LevelScene, then ends the stage as failed.
    /// </summary>
    void ShowExitPopup()
    {
        Scene.QueuePopup("ExitPopup", null, (isOk) =>
        {
            if ((bool)isOk == true)
            {
                if (isEdit)
                {
                    Scene.ChangeTo("EditScene", null);
                }
                else
                {
                    Scene.ChangeTo("LevelScene", new object[] { false, false });
                }
                DwattEnd(false);
            }
        });
    }
}
