/*
 * Drives a level editor scene that loads a package of levels stored as a JSON array, copies one
 * level into the conditions panel and the board control, and writes edits back by overwriting the
 * whole package file. Most editing actions follow the same path. They read the current array from
 * storage with GetLevels, change that list, renumber each num to its position, serialize and
 * overwrite the file, then reload through LoadPackage and show one level with LoadLevel. Handlers
 * are attached to the conditions events in OnEnterScene and detached in OnLeaveScene.
 * conditions.levelIndex counts from 1, while the indexes passed to the delete, swap, copy, insert
 * and save handlers are used as 0-based.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Data;
using PriveLio;
using System;
using System.IO;
using JsonFx.Json ;

/// <summary>
/// Scene handler for the editor. The condition fields, the board and the preview bubble are shared
/// between load paths (storage to UI) and save paths (UI to storage).
/// </summary>
public class EditSceneHandler : MonoBehaviour, IHandlerBase,IGameScene {

    [SerializeField]
	private Camera cam;
	[SerializeField]
	private GameObject curtain;
    public EditCtrl editCtrl;

    /// <summary>
    /// Panel that raises the editing events and holds the edited values. LoadLevel writes these
    /// values and GetLevel reads them back.
    /// </summary>
    public EditLevelConditions conditions;

    /// <summary>
    /// Preview of the current brush bubble, refreshed by each OnClick handler in the BubbleItems
    /// region.
    /// </summary>
    public BubbleHandler currentBubble;

	/// <summary>
	/// Objects shown only while the clear type is GetBaby. The carrot and wolf arrays below work
	/// the same way, and OnChangeClearType switches all three.
	/// </summary>
	public GameObject[] babyObjs;
	public GameObject[] carrotObjs;
	public GameObject[] wolfObjs;

    /// <summary>
    /// Result of the last LoadPackage. Write methods do not read it; they start again from the file
    /// through GetLevels, so it only reflects storage after a reload.
    /// </summary>
    private Data.Package editPackage;

    /// <summary>
    /// Level currently shown. It is always taken from editPackage.levels right after a LoadPackage
    /// call.
    /// </summary>
    private Data.Level level;

    float time;

	// Update is called once per frame
	void Update () {
		
	}

	public void DoDataExchange(){
		
	}
	/// <summary>
	/// Events are attached before the first load so that the panel's buttons work as soon as the
	/// level appears. OnChangeClearType runs first so the goal objects match the panel's current
	/// clear type even if the load below returns early.
	/// </summary>
	public void OnEnterScene (object param)
	{
        conditions.OnLevelLoad += OnLevelLoad;
        conditions.OnDeleteLevel += OnDeleteLevel;
        conditions.OnChangeLevel += OnChangeLevel;
        conditions.OnNew += OnNew;
		conditions.OnAdd += OnAdd;
        conditions.OnSaveLevel += OnSaveLevel;
        conditions.OnCopyLevel += OnCopyLevel;
		conditions.OnChangeClearType += OnChangeClearType;
		conditions.OnPorting += OnClickPorting;
		OnChangeClearType();
        editCtrl.Init();

        // levelIndex is 1-based here. OnLevelLoad subtracts one before indexing.
        OnLevelLoad(conditions.levelIndex);
	}

	/// <summary>
	/// Removes exactly the handlers added in OnEnterScene. Without this, entering the scene again
	/// would attach each handler a second time, and every event would then run twice.
	/// </summary>
	public void OnLeaveScene ()
	{
		conditions.OnLevelLoad -= OnLevelLoad;
        conditions.OnDeleteLevel -= OnDeleteLevel;
        conditions.OnChangeLevel -= OnChangeLevel;
        conditions.OnNew -= OnNew;
		conditions.OnAdd -= OnAdd;
        conditions.OnSaveLevel -= OnSaveLevel;
        conditions.OnCopyLevel -= OnCopyLevel;
		conditions.OnChangeClearType -= OnChangeClearType;
		conditions.OnPorting -= OnClickPorting;
		editCtrl.Delete();
	}

    /// <summary>
    /// Replaces editPackage with a fresh read of "&lt;packageName&gt;_package" through
    /// JsonFileSystem. A default ResourceFileSystem is installed first if none is valid. A missing
    /// file yields an empty package. Any other read or parse exception is not caught and propagates
    /// to the caller.
    /// </summary>
    private void LoadPackage(string packageName)
    {

		string str = null;
		Data.Level[] levels;
		try
		{
			string path = packageName + "_package";

			Debug.Log(packageName);
			if (!JsonFileSystem.HasVaileFileSystem())
			{
				JsonFileSystem.SetFileSystem(new ResourceFileSystem());
			}
			str = JsonFileSystem.Read(path);

			levels = JsonReader.Deserialize<Data.Level[]>(str);
		}
		catch (FileNotFoundException ex)
		{
			Debug.Log(ex);
			levels = new Data.Level[0];
		}

		editPackage = new Data.Package();

		editPackage.levels = levels;

        // Renumbers num to the array position, so a level's num always matches its 0-based slot
        // after a load.
        for(int i = 0; i < editPackage.levels.Length; i++ )
            editPackage.levels[i].num = i;

        // Publishes the count so the panel and OnNew can derive 1-based indexes from it.
        conditions.levelLength = editPackage.levels.Length;
    }

    /// <summary>
    /// Copies the current level into the editor. The board is cleared with Init before LevelLoad,
    /// then every condition field is overwritten, and the enum arrays are rebuilt from the stored
    /// ints.
    /// </summary>
    private void LoadLevel()
    {
        editCtrl.Init();
        editCtrl.LevelLoad(level);

        conditions.move = level.clearCondition.moveCount;
        conditions.rewardCoin = level.boardCondition.rewardCoin;
        conditions.color = new BubbleColor[level.boardCondition.color.Length];
        for (int i = 0; i < conditions.color.Length; i++)
        {
            conditions.color[i] = (BubbleColor)level.boardCondition.color[i];
        }
        conditions.fixedBubble = new BubbleColor[level.boardCondition.startColor.Length];
        for (int i = 0; i < conditions.fixedBubble.Length; i++)
        {
            conditions.fixedBubble[i] = (BubbleColor)level.boardCondition.startColor[i];
        }

        conditions.starCount = level.boardCondition.starScore;

        // Flags are tested in a fixed order, so AllBurst wins if several are set. If none is set,
        // clearType keeps whatever value the panel already had.
        if (level.clearCondition.isAllBurst)
        {
            conditions.clearType = EditClearType.AllBurst;
        }
        else if (level.clearCondition.isGetBaby)
        {
            conditions.clearType = EditClearType.GetBaby;
        }
        else if (level.clearCondition.isKillWolf)
        {
            conditions.clearType = EditClearType.KillWolf;
        }
        else if (level.clearCondition.isGetCarrot)
        {
            conditions.clearType = EditClearType.GetCarrot;
        }

        conditions.babyCount = level.clearCondition.getBabyCount;
        conditions.wolfTurn = level.clearCondition.wolfTurn;
        conditions.wolfBubbleCount = level.clearCondition.wolfBubbleCount;
        conditions.carrotCount = level.clearCondition.getCarrotCount;

        conditions.items = new BubbleItems[level.boardCondition.item.Length];
        for (int i = 0; i < conditions.items.Length; i++)
        {
            conditions.items[i] = (BubbleItems)level.boardCondition.item[i];
        }

		// Refreshes the goal objects for the clear type just chosen above.
		OnChangeClearType();
    }

    /// <summary>
    /// index is 1-based. For example, with 5 levels index 5 shows levels[4], and index 6 returns
    /// early, leaving the previously shown level and conditions untouched.
    /// </summary>
    private void OnLevelLoad(int index)
    {
        LoadPackage(conditions.packageName);
        if (index - 1 >= editPackage.levels.Length)
        {
            return;
        }

        level = editPackage.levels[index - 1];

        LoadLevel();
    }

    /// <summary>
    /// The index passed to DeleteLevel is used as 0-based. After the reload, the level now at that
    /// position is shown, or the new last level if the deleted one was at the end. For example,
    /// deleting index 4 of 5 levels leaves 4, and levels[3] is shown. Deleting the last level
    /// left leaves a blank editor.
    /// </summary>
    private void OnDeleteLevel(int index)
    {
        // The file is rewritten before the reload, so LoadPackage sees the shortened array.
        DeleteLevel(index);
        LoadPackage(conditions.packageName);
        if (editPackage.levels.Length == 0)
        {
            // With no levels left, both the board and the conditions are reset instead of loading
            // a level.
            Init();
            return;
        }
        if (editPackage.levels.Length - 1 < index)
        {
            level = editPackage.levels[index - 1];
        }
        else
        {
            level = editPackage.levels[index];
        }
        LoadLevel();
    }
	/// <summary>
	/// ChangeLevel swaps the levels at index and index2 by 0-based position. The editor then shows
	/// levels[index].
	/// </summary>
	private void OnChangeLevel(int index, int index2)
	{
		// The swap is written to the file first. The reload then shows the level that moved into
		// position index.
		ChangeLevel(index, index2);
		LoadPackage(conditions.packageName);
		level = editPackage.levels[index];
		LoadLevel();
	}

	/// <summary>
	/// Hides all three goal groups, then shows only the group matching clearType. AllBurst shows
	/// none, and an unlisted value also leaves all hidden.
	/// </summary>
	private void OnChangeClearType(){
		for(int i = 0; i < babyObjs.Length; i++){
			babyObjs[i].SetActive(false);
		}
		for(int i = 0; i < carrotObjs.Length; i++){
			carrotObjs[i].SetActive(false);
		}
		for(int i = 0; i < wolfObjs.Length; i++){
			wolfObjs[i].SetActive(false);
		}

		if(conditions.clearType == EditClearType.AllBurst){
		}else if(conditions.clearType == EditClearType.GetBaby){
			for(int i = 0; i < babyObjs.Length; i++){
				babyObjs[i].SetActive(true);
			}
		}else if(conditions.clearType == EditClearType.KillWolf){
			for(int i = 0; i < wolfObjs.Length; i++){
				wolfObjs[i].SetActive(true);
			}
		}else if(conditions.clearType == EditClearType.GetCarrot){
			for(int i = 0; i < carrotObjs.Length; i++){
				carrotObjs[i].SetActive(true);
			}
		}
	}

    /// <summary>
    /// Resets both the board and the conditions panel. Compare OnClickClear, which resets only the
    /// board.
    /// </summary>
    private void Init()
    {
        editCtrl.Init();
        conditions.Init();
    }
    /// <summary>
    /// Appends a blank level built from the freshly reset editor. Because Save with "add" skips
    /// validation, this succeeds even for an empty board.
    /// </summary>
    private void OnNew(int index)
    {
        Init();
        if (Save(index, "add"))
        {

            LoadPackage(conditions.packageName);

            // levelLength was just updated by LoadPackage, so it is the 1-based number of the
            // appended level. For example, 3 levels become 4, levelIndex becomes 4, and levels[3]
            // is shown.
            conditions.levelIndex = conditions.levelLength;

            level = editPackage.levels[conditions.levelIndex - 1];
            LoadLevel();
        }
    }
    /// <summary>
    /// Inserts a blank level at the 0-based index and then shows it. On an empty package the blank
    /// level is appended at slot 0 whatever index is, so levels[index] only matches when index is
    /// 0.
    /// </summary>
    private void OnAdd(int index)
    {
        Init();
        if (Save(index, "insert"))
        {
            LoadPackage(conditions.packageName);

            level = editPackage.levels[index];
            LoadLevel();
        }
    }
    /// <summary>
    /// An empty package has no slot to update, so the first save appends without validation. Later
    /// saves replace slot index and must pass IsValidLevel.
    /// </summary>
    private void OnSaveLevel(int index)
    {
        if (conditions.levelLength == 0)
        {
            if (Save(index, "add"))
            {
                LoadPackage(conditions.packageName);

                level = editPackage.levels[0];
                LoadLevel();
            }
        }
        else
        {
            if (Save(index, "update"))
            {
                LoadPackage(conditions.packageName);

                level = editPackage.levels[index];
                LoadLevel();
            }
        }
    }
    /// <summary>
    /// After the rewrite, position index holds the copied level, and that position is reloaded and
    /// shown.
    /// </summary>
    private void OnCopyLevel(int index, int index2)
    {
        CopyLevel(index, index2);
        LoadPackage(conditions.packageName);

        level = editPackage.levels[index];
        LoadLevel();
    }

    /// <summary>
    /// Builds the level from the editor and applies it to a fresh read of the file. "add" appends,
    /// "insert" places at index (or appends when empty), and "update" replaces slot index only
    /// after IsValidLevel passes. It returns false only on a failed update, and in that case
    /// nothing is written. Any other type string rewrites the file with only the renumbering
    /// applied.
    /// </summary>
    private bool Save(int index, string type)
    {
        List<Data.Level> saveList = GetLevels();
        Data.Level saveLevel = GetLevel();

        // Star 1 is always recomputed from the board instead of taken from the panel. starScore is
        // the conditions.starCount array assigned in GetLevel without copying, so this write also
        // changes the panel's value.
        if(saveLevel.boardCondition.starScore.Length > 0)
            saveLevel.boardCondition.starScore[0] = GetStar1Score(saveLevel);

        if (type.Equals("add"))
        {
            saveList.Add(saveLevel);
        }
        else if (type.Equals("insert"))
        {
            if(saveList.Count == 0)
            {
                saveList.Add(saveLevel);
            }
            else 
            {
                saveList.Insert(index, saveLevel);
            }
        }
        else if (type.Equals("update"))
        {
            if (!IsValidLevel(saveLevel))
            {
                return false;
            }
            saveList[index] = saveLevel;
        }

        
        for(int i = 0; i < saveList.Count; i++){
            saveList[i].num = i;
        }

        string contents = JsonWriter.Serialize(saveList);

        string postfix = string.Empty;
        if (!string.IsNullOrEmpty(DataContainer<Data.Root>.GetPostfix()))
        {
            postfix = DataContainer<Data.Root>.GetPostfix() + "/";
        }
        // Writes go straight to a path under "Assets/Data/text/", with an optional postfix folder,
        // while reads go through JsonFileSystem using the same package name. The reader must
        // therefore resolve to this same file for reloads to see the change. ChangeLevel,
        // CopyLevel, DeleteLevel and OnClickPorting write the same way.
        File.WriteAllText("Assets/Data/text/" + postfix + conditions.packageName + "_package.txt", contents);

        return true;
    }

    /// <summary>
    /// Sums matchScore for each bubble's type. For example, a board of three bubbles whose types
    /// score 10, 10 and 20 gives 30. An empty board gives 0.
    /// </summary>
    private int GetStar1Score(Data.Level saveLevel)
    {
        int score = 0;
        for(int i = 0; i < saveLevel.bubbles.Length; i++){
            score += BubbleScore.matchScore[(BubbleType)saveLevel.bubbles[i].t];
        }
        return score;
    }
    /// <summary>
    /// Rebuilds the list in order, taking index2's level at index1 and index1's level at index2.
    /// For example, [A,B,C] with (0,2) becomes [C,B,A]. Equal indexes leave the list as it was.
    /// </summary>
    public void ChangeLevel(int index1, int index2)
    {
        List<Data.Level> saveList = new List<Data.Level>();

        List<Data.Level> origianlList = GetLevels();

		for(int i = 0; i < origianlList.Count; i++){
			if(i == index1){
				saveList.Add(origianlList[index2]);
			}else if(i == index2){
				saveList.Add(origianlList[index1]);

			}else{
				saveList.Add(origianlList[i]);
			}
		}

        for(int i = 0; i < saveList.Count; i++){
            saveList[i].num = i;
        }

        string contents = JsonWriter.Serialize(saveList);

        string postfix = string.Empty;
        if (!string.IsNullOrEmpty(DataContainer<Data.Root>.GetPostfix()))
        {
            postfix = DataContainer<Data.Root>.GetPostfix() + "/";
        }
        File.WriteAllText("Assets/Data/text/" + postfix + conditions.packageName + "_package.txt", contents);
    }    
    /// <summary>
    /// Copies the level at index2 over position index1 and keeps index2 in place. For example,
    /// [A,B,C] with (0,2) becomes [C,B,C].
    /// </summary>
    public void CopyLevel(int index1, int index2)
    {
        List<Data.Level> saveList = new List<Data.Level>();

        List<Data.Level> origianlList = GetLevels();
		// A second independent read supplies the object kept at index2. The two slots therefore
		// hold different objects, and the renumbering below can give each its own num instead of
		// the second write overwriting the first.
		List<Data.Level> targetList = GetLevels();

		for(int i = 0; i < origianlList.Count; i++){
			if(i == index1){
				saveList.Add(origianlList[index2]);
			}else if(i == index2){
				saveList.Add(targetList[index2]);

			}else{
				saveList.Add(origianlList[i]);
			}
		}

        for(int i = 0; i < saveList.Count; i++){
            saveList[i].num = i;
        }

        string contents = JsonWriter.Serialize(saveList);

        string postfix = string.Empty;
        if (!string.IsNullOrEmpty(DataContainer<Data.Root>.GetPostfix()))
        {
            postfix = DataContainer<Data.Root>.GetPostfix() + "/";
        }
        File.WriteAllText("Assets/Data/text/" + postfix + conditions.packageName + "_package.txt", contents);
    }

    /// <summary>
    /// index is 0-based. RemoveAt shifts every later level down by one, and the renumbering keeps
    /// num equal to position.
    /// </summary>
    public void DeleteLevel(int index)
    {
        List<Data.Level> saveList = GetLevels();
        saveList.RemoveAt(index);

        for(int i = 0; i < saveList.Count; i++){
            saveList[i].num = i;
        }

        string contents = JsonWriter.Serialize(saveList);

        string postfix = string.Empty;
        if (!string.IsNullOrEmpty(DataContainer<Data.Root>.GetPostfix()))
        {
            postfix = DataContainer<Data.Root>.GetPostfix() + "/";
        }
        File.WriteAllText("Assets/Data/text/" + postfix + conditions.packageName + "_package.txt", contents);
    }

    /// <summary>
    /// Builds a new package from levels picked out of other packages. conditions.porting is a
    /// comma-separated list of "&lt;package&gt;_&lt;number&gt;" entries, with a 1-based level
    /// number. For example, "stage_3" reads "stage_package" and takes element [2].
    /// </summary>
    public void OnClickPorting()
    {
        string[] entries = conditions.porting.Split(',');

        List<Data.Level> saveList = new List<Data.Level>();

        for (int i = 0; i < entries.Length; i++)
        {
            string str = null;
            try
            {
                // Only the first two '_' parts are used, so a package name that itself contains
                // '_' splits at its own underscore.
                string[] origin = entries[i].Split('_');

                str = JsonFileSystem.Read(origin[0] + "_package");

                var originLevels = JsonReader.Deserialize<Data.Level[]>(str);

                saveList.Add(originLevels[Convert.ToInt32(origin[1]) - 1]);
            }
            catch (FileNotFoundException ex)
            {
                Debug.LogError(ex);
            }
        }

        for(int i = 0; i < saveList.Count; i++){
            saveList[i].num = i;
        }

        string contents = JsonWriter.Serialize(saveList);

        string postfix = string.Empty;
        if (!string.IsNullOrEmpty(DataContainer<Data.Root>.GetPostfix()))
        {
            postfix = DataContainer<Data.Root>.GetPostfix() + "/";
        }
        // The result goes to conditions.portingPackage, not the edited package, and is not
        // reloaded into the editor.
        File.WriteAllText("Assets/Data/text/" + postfix + conditions.portingPackage + "_package.txt", contents);
    }

    /// <summary>
    /// Returns a fresh list from storage on each call, so callers can change it freely without
    /// touching editPackage. A missing file gives an empty list. Other exceptions propagate.
    /// </summary>
    private List<Data.Level> GetLevels()
    {
        string str = null;
        Data.Level[] temp;

        List<Data.Level> origianlList;
		try
		{
			str = JsonFileSystem.Read(conditions.packageName + "_package");

			temp = JsonReader.Deserialize<Data.Level[]>(str);

            origianlList = temp.ToList();
		}
		catch (FileNotFoundException ex)
		{
			Debug.Log(ex);

            origianlList = new List<Data.Level>();
		}

        return origianlList;
    }

    /// <summary>
    /// Builds a new Level from the current panel values and board bubbles. Counts for clear types
    /// other than the selected one are stored as 0, so a saved level carries only the active goal's
    /// numbers.
    /// </summary>
    private Data.Level GetLevel()
    {
        Data.Level saveLevel = new Data.Level();

        saveLevel.clearCondition.moveCount = conditions.move;

        saveLevel.boardCondition.rewardCoin = conditions.rewardCoin;

        saveLevel.boardCondition.color = new int[conditions.color.Length];
        for (int i = 0; i < conditions.color.Length; i++)
        {
            saveLevel.boardCondition.color[i] = (int)conditions.color[i];
        }

        saveLevel.boardCondition.startColor = new int[conditions.fixedBubble.Length];
        for (int i = 0; i < conditions.fixedBubble.Length; i++)
        {
            saveLevel.boardCondition.startColor[i] = (int)conditions.fixedBubble[i];
        }

        saveLevel.boardCondition.starScore = conditions.starCount;


        saveLevel.clearCondition.isAllBurst = (conditions.clearType == EditClearType.AllBurst) ? true : false;
        saveLevel.clearCondition.isGetBaby = (conditions.clearType == EditClearType.GetBaby) ? true : false;
        if (saveLevel.clearCondition.isGetBaby)
        {
            saveLevel.clearCondition.getBabyCount = conditions.babyCount;
        }
        else
        {
            saveLevel.clearCondition.getBabyCount = 0;
        }
        saveLevel.clearCondition.isKillWolf = (conditions.clearType == EditClearType.KillWolf) ? true : false;
        if (saveLevel.clearCondition.isKillWolf)
        {
            saveLevel.clearCondition.wolfTurn = conditions.wolfTurn;
            saveLevel.clearCondition.wolfBubbleCount = conditions.wolfBubbleCount;
        }
        else
        {
            saveLevel.clearCondition.wolfTurn = 0;
            saveLevel.clearCondition.wolfBubbleCount = 0;
        }
        saveLevel.clearCondition.isGetCarrot = (conditions.clearType == EditClearType.GetCarrot) ? true : false;
        if (saveLevel.clearCondition.isGetCarrot)
        {
            saveLevel.clearCondition.getCarrotCount = conditions.carrotCount;
        }
        else
        {
            saveLevel.clearCondition.getCarrotCount = 0;
        }

        saveLevel.boardCondition.item = new int[conditions.items.Length];
        for (int i = 0; i < conditions.items.Length; i++)
        {
            saveLevel.boardCondition.item[i] = (int)conditions.items[i];
        }

        saveLevel.bubbles = editCtrl.GetBubbles();

        // carrotTotalCount is set only for carrot levels and is the number of carrot bubbles on
        // the board. Other clear types leave whatever a new Level starts with.
        if (saveLevel.clearCondition.isGetCarrot)
        {
            int carrotTotalCount = 0;
            for (int i = 0; i < saveLevel.bubbles.Length; i++)
            {
                if(saveLevel.bubbles[i].t == (int)BubbleType.carrot)
                    carrotTotalCount++;
            }

            saveLevel.clearCondition.carrotTotalCount = carrotTotalCount;
        }

        return saveLevel;
    }
	#region valid level
	/// <summary>
	/// Checks a level before an update save. Every failed rule raises its own alert and clears
	/// isValid without returning early, so one save can show several alerts. Only the duplicate
	/// checks stop at their first duplicate.
	/// </summary>
	bool IsValidLevel (Data.Level saveLevel)
	{
        bool isValid = true;

        int babyCount = 0;
        int wolfCount = 0;
        int carrotCount = 0;

        List<int> colors = new List<int>();

        // A single pass counts babies, wolves and carrots, and collects the distinct colors of
        // normal and baby bubbles. Random is left out because it is not a fixed color.
        for (int i = 0; i < saveLevel.bubbles.Length; i++)
        {
            if (saveLevel.bubbles[i].t == (int)BubbleType.baby) babyCount++;
            if (saveLevel.bubbles[i].t == (int)BubbleType.wolf) wolfCount++;
            if (saveLevel.bubbles[i].t == (int)BubbleType.carrot) carrotCount++;

            if (colors.FindIndex(item => item == saveLevel.bubbles[i].c) < 0)
            {
                if (saveLevel.bubbles[i].t == (int)BubbleType.normal || saveLevel.bubbles[i].t == (int)BubbleType.baby)
				{
					if(saveLevel.bubbles[i].c != (int)BubbleColor.random)
                    	colors.Add(saveLevel.bubbles[i].c);
				}
            }
        }

		if(saveLevel.bubbles.Length <= 0){
			Platform.SystemAlert("보드", string.Format("보드에 버블이 존재하지 않음."), "멍청이......", okAction: (bool ok) =>{});
			isValid = false;
		}

        List<int> colorlist = new List<int>();
        for (int i = 0; i < saveLevel.boardCondition.color.Length; i++)
        {
            if (colorlist.FindIndex(item => item == saveLevel.boardCondition.color[i]) < 0)
            {
                colorlist.Add(saveLevel.boardCondition.color[i]);
            }
            else
            {
                Platform.SystemAlert("컬러 중복", string.Format("설정에 컬러값 중복."), "바보", okAction: (bool ok) =>
                {
                });
                isValid = false;
                break;
            }
        }

        // none is never added to itemlist, so repeated none entries pass, while any other item
        // listed twice fails.
        List<int> itemlist = new List<int>();
        for (int i = 0; i < saveLevel.boardCondition.item.Length; i++)
        {
            if (itemlist.FindIndex(item => item == saveLevel.boardCondition.item[i]) < 0)
            {
                if(saveLevel.boardCondition.item[i] != (int)BubbleItems.none)
                    itemlist.Add(saveLevel.boardCondition.item[i]);
            }
            else
            {
                Platform.SystemAlert("아이템 중복", string.Format("설정에 아이템값 중복."), "바보", okAction: (bool ok) =>
                {
                });
                isValid = false;
                break;
            }
        }

        if (saveLevel.clearCondition.isAllBurst)
        {
			if(babyCount > 0){
				Platform.SystemAlert("모든 버블 터트리기", string.Format("{0}개의 아기가 존재한다.", babyCount), "바보", okAction: (bool ok) =>
				{
				});
				isValid = false;
			}
			if(wolfCount > 0){
				Platform.SystemAlert("모든 버블 터트리기", string.Format("{0}개의 늑대가 존재한다.", wolfCount), "바보", okAction: (bool ok) =>
				{
				});
				isValid = false;
			}
			if(carrotCount > 0){
				Platform.SystemAlert("모든 버블 터트리기", string.Format("{0}개의 당근이 존재한다.", carrotCount), "바보", okAction: (bool ok) =>
				{
				});
				isValid = false;
			}
        }
        if (saveLevel.clearCondition.isGetBaby)
        {
            if (babyCount != saveLevel.clearCondition.getBabyCount)
            {
                Platform.SystemAlert("아기 구하기", string.Format("보드에는 {0}개의 아기가 있지만, 클리어조건에는 {1}개로 설정되었다.", babyCount, saveLevel.clearCondition.getBabyCount), "멍청이", okAction: (bool ok) =>
                {
                });
                isValid = false;
            }
			if(wolfCount > 0){
				Platform.SystemAlert("아기 구하기", string.Format("{0}개의 늑대가 존재한다.", wolfCount), "멍청이", okAction: (bool ok) =>
                {
                });
                isValid = false;
			}
			if(carrotCount > 0){
				Platform.SystemAlert("아기 구하기", string.Format("{0}개의 당근이 존재한다.", carrotCount), "바보", okAction: (bool ok) =>
				{
				});
				isValid = false;
			}
        }
        // A wolf level needs exactly one wolf, no babies or carrots, and nonzero wolfTurn and
        // wolfBubbleCount.
        if (saveLevel.clearCondition.isKillWolf)
        {
            if (wolfCount != 1)
            {
				Platform.SystemAlert("늑대 죽이기", string.Format("보스레벨에 늑대가 없거나, 2마리 이상있다."), "잘좀해!", okAction: (bool ok) =>
                {
                });
                isValid = false;
            }
            if (babyCount > 0)
            {
                Platform.SystemAlert("늑대 죽이기", string.Format("아기가 {0}개 존재한다.", babyCount), "잘좀해!", okAction: (bool ok) =>
                {
                });
                isValid = false;
            }
			if(carrotCount > 0){
				Platform.SystemAlert("늑대 죽이기", string.Format("{0}개의 당근이 존재한다.", carrotCount), "바보", okAction: (bool ok) =>
				{
				});
				isValid = false;
			}
            if (saveLevel.clearCondition.wolfTurn == 0 || saveLevel.clearCondition.wolfBubbleCount == 0)
            {
                Platform.SystemAlert("늑대 죽이기", string.Format("턴이나 버블이 존재he야한다."), "바보", okAction: (bool ok) =>
                {
                });
                isValid = false;
            }
        }
        if (saveLevel.clearCondition.isGetCarrot)
        {
			if(wolfCount > 0){
				Platform.SystemAlert("당근 모으기", string.Format("{0}개의 늑대가 존재한다.", wolfCount), "멍청이", okAction: (bool ok) =>
                {
                });
                isValid = false;
			}
			if(babyCount > 0){
				Platform.SystemAlert("당근 모으기", string.Format("아기가 {0}개 존재한다.", babyCount), "잘좀해!", okAction: (bool ok) =>
                {
                });
                isValid = false;
			}
			// The board may hold more carrots than the goal but not fewer. For example, a goal of
			// 5 with 3 carrots fails.
			if(carrotCount < saveLevel.clearCondition.getCarrotCount){
				Platform.SystemAlert("당근 모으기", string.Format("{0}개의 당근을 모으는 미션이지만, 보드에서 {1}개 밖에 존재하지 않는다.", saveLevel.clearCondition.getCarrotCount, carrotCount), "정신차려!", okAction: (bool ok) =>
                {
                });
                isValid = false;
			}
        }

        // The color rules compare board colors with the configured list. For example, a board
        // using red and blue against a configured [red, green] passes the count check (2 ≤ 2) but
        // fails the next loop, because blue is not configured.
        if (colors.Count > saveLevel.boardCondition.color.Length)
        {
            Platform.SystemAlert("에베베베", string.Format("보드에 컬러종류가 {0}개 존재하고, 설정에는 {1}개로 되어있다.", colors.Count, saveLevel.boardCondition.color.Length), "잘좀해!", okAction: (bool ok) =>
            {
            });
            isValid = false;
        }
        for (int i = 0; i < colors.Count; i++)
        {
            if (Array.FindIndex(saveLevel.boardCondition.color, item => item == colors[i]) < 0)
            {
                Platform.SystemAlert("존재하지 않음", string.Format("보드에 {0} 컬러가 존재.", (BubbleColor)colors[i]), "(영어)바보!", okAction: (bool ok) =>
                {
                });
                isValid = false;
            }
        }

        return isValid;
	}
	#endregion
    #region For Editor
    /// <summary>
    /// Logs the 1-based numbers of levels in editPackage whose starScore is not exactly 3 entries
    /// or contains a value ≤ 0. A level with an empty starScore is not reported, because the inner
    /// loop never runs. It needs LoadPackage to have run first.
    /// </summary>
    private void OnCheckStar()
    {
        string result = string.Empty;
        for (int i = 0; i < editPackage.levels.Length; i++)
        {
            for (int j = 0; j < editPackage.levels[i].boardCondition.starScore.Length; j++)
            {
                if (editPackage.levels[i].boardCondition.starScore.Length != 3 || editPackage.levels[i].boardCondition.starScore[j] <= 0)
                {
                    result += (i + 1) + ", ";
                    break;
                }
            }
        }

        Debug.Log("NotValid Level : " + result);
    }
    #endregion

    #region BubbleItems
    /// <summary>
    /// Each handler in this region sets the brush held by editCtrl.currentBubble to a color (c) and
    /// type (t), then redraws the preview from it. Order matters: the preview reads currentBubble
    /// after both fields are set.
    /// </summary>
    private void OnClickRamdomColor()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.random;
        editCtrl.currentBubble.t = (int)BubbleType.normal;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickRed()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.red;
        editCtrl.currentBubble.t = (int)BubbleType.normal;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickGreen()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.green;
        editCtrl.currentBubble.t = (int)BubbleType.normal;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickBlue()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.blue;
        editCtrl.currentBubble.t = (int)BubbleType.normal;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickYellow()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.yellow;
        editCtrl.currentBubble.t = (int)BubbleType.normal;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickPurple()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.purple;
        editCtrl.currentBubble.t = (int)BubbleType.normal;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickOrange()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.orange;
        editCtrl.currentBubble.t = (int)BubbleType.normal;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    /// <summary>
    /// Ghost-enable variants use the same colors as normal bubbles, with a different type.
    /// </summary>
    private void OnClickGhostEnableRamdomColor()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.random;
        editCtrl.currentBubble.t = (int)BubbleType.ghostEnable;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickGhostEnableRed()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.red;
        editCtrl.currentBubble.t = (int)BubbleType.ghostEnable;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickGhostEnableGreen()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.green;
        editCtrl.currentBubble.t = (int)BubbleType.ghostEnable;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickGhostEnableBlue()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.blue;
        editCtrl.currentBubble.t = (int)BubbleType.ghostEnable;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickGhostEnableYellow()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.yellow;
        editCtrl.currentBubble.t = (int)BubbleType.ghostEnable;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickGhostEnablePurple()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.purple;
        editCtrl.currentBubble.t = (int)BubbleType.ghostEnable;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickGhostEnableOrange()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.orange;
        editCtrl.currentBubble.t = (int)BubbleType.ghostEnable;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickGhostDisableRamdomColor()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.random;
        editCtrl.currentBubble.t = (int)BubbleType.ghostDisable;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickGhostDisableRed()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.red;
        editCtrl.currentBubble.t = (int)BubbleType.ghostDisable;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickGhostDisableGreen()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.green;
        editCtrl.currentBubble.t = (int)BubbleType.ghostDisable;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickGhostDisableBlue()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.blue;
        editCtrl.currentBubble.t = (int)BubbleType.ghostDisable;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickGhostDisableYellow()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.yellow;
        editCtrl.currentBubble.t = (int)BubbleType.ghostDisable;
        currentBubble.SetData(editCtrl.currentBubble, false);

    }
    private void OnClickGhostDisablePurple()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.purple;
        editCtrl.currentBubble.t = (int)BubbleType.ghostDisable;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickGhostDisableOrange()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.orange;
        editCtrl.currentBubble.t = (int)BubbleType.ghostDisable;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    /// <summary>
    /// Babies exist only in fixed colors. No random-color baby handler is shown, and IsValidLevel
    /// counts baby colors like normal ones.
    /// </summary>
    private void OnClickRedBaby()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.red;
        editCtrl.currentBubble.t = (int)BubbleType.baby;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickGreenBaby()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.green;
        editCtrl.currentBubble.t = (int)BubbleType.baby;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickBlueBaby()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.blue;
        editCtrl.currentBubble.t = (int)BubbleType.baby;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickYellowBaby()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.yellow;
        editCtrl.currentBubble.t = (int)BubbleType.baby;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickPurpleBaby()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.purple;
        editCtrl.currentBubble.t = (int)BubbleType.baby;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickOrangeBaby()
    {
        editCtrl.currentBubble.c = (int)BubbleColor.orange;
        editCtrl.currentBubble.t = (int)BubbleType.baby;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    /// <summary>
    /// Special bubbles from here on carry color 0. IsValidLevel does not collect colors from these
    /// types, so the color rules do not check them.
    /// </summary>
    private void OnClickCarrot()
    {
        editCtrl.currentBubble.c = 0;
        editCtrl.currentBubble.t = (int)BubbleType.carrot;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickFire()
    {
        editCtrl.currentBubble.c = 0;
        editCtrl.currentBubble.t = (int)BubbleType.fire;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickLightning()
    {
        editCtrl.currentBubble.c = 0;
        editCtrl.currentBubble.t = (int)BubbleType.lightning;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickFirecracker()
    {
        editCtrl.currentBubble.c = 0;
        editCtrl.currentBubble.t = (int)BubbleType.firecracker;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickMetal()
    {
        editCtrl.currentBubble.c = 0;
        editCtrl.currentBubble.t = (int)BubbleType.metal;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickIce()
    {
        editCtrl.currentBubble.c = 0;
        editCtrl.currentBubble.t = (int)BubbleType.iceBubble;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickSpike()
    {
        editCtrl.currentBubble.c = 0;
        editCtrl.currentBubble.t = (int)BubbleType.spike;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickMorph()
    {
        editCtrl.currentBubble.c = 0;
        editCtrl.currentBubble.t = (int)BubbleType.morph;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickRainbow()
    {
        editCtrl.currentBubble.c = 0;
        editCtrl.currentBubble.t = (int)BubbleType.rainbowBubble;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickWolf()
    {
        editCtrl.currentBubble.c = 0;
        editCtrl.currentBubble.t = (int)BubbleType.wolf;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }
    private void OnClickCloud()
    {
        editCtrl.currentBubble.c = 0;
        editCtrl.currentBubble.t = (int)BubbleType.cloud;
        currentBubble.SetData(editCtrl.currentBubble, false);
    }

	private void OnClickSpikeEnable(){
		editCtrl.currentBubble.c = 0;
        editCtrl.currentBubble.t = (int)BubbleType.spikeEnable;
        currentBubble.SetData(editCtrl.currentBubble, false);
	}

	private void OnClickSpikeDisable(){
		editCtrl.currentBubble.c = 0;
        editCtrl.currentBubble.t = (int)BubbleType.spikeDisable;
        currentBubble.SetData(editCtrl.currentBubble, false);
	}

	private void OnClickBumper60(){
		editCtrl.currentBubble.c = 0;
        editCtrl.currentBubble.t = (int)BubbleType.bumper60;
        currentBubble.SetData(editCtrl.currentBubble, false);
	}

	private void OnClickBumper120(){
		editCtrl.currentBubble.c = 0;
        editCtrl.currentBubble.t = (int)BubbleType.bumper120;
        currentBubble.SetData(editCtrl.currentBubble, false);
	}

	private void OnClickBumper0(){
		editCtrl.currentBubble.c = 0;
        editCtrl.currentBubble.t = (int)BubbleType.bumper0;
        currentBubble.SetData(editCtrl.currentBubble, false);
	}
    #endregion
    /// <summary>
    /// Saves the shown level with the validated update path and starts play only if it passes.
    /// levelIndex - 1 turns the panel's 1-based number into a slot. The freshly reloaded package
    /// and level are handed to the play scene through DataContainer.
    /// </summary>
    private void OnClickPlay()
    {
        if (Save(conditions.levelIndex - 1, "update"))
        {
            LoadPackage(conditions.packageName);
            level = editPackage.levels[conditions.levelIndex - 1];
            LoadLevel();

            DataContainer<Data.Root>.Data.currentPackage = editPackage;
            DataContainer<Data.Root>.Data.currentLevel = level;

            Scene.ChangeTo("PlayScene", true);
        }
    }
    /// <summary>
    /// Clears only the board. The condition values remain and will be saved with the next save.
    /// </summary>
    private void OnClickClear()
    {
        editCtrl.Init();
    }
    /// <summary>
    /// Leaves without saving, so unsaved board and condition edits are lost.
    /// </summary>
    private void OnEscape()
    {
        Scene.ChangeTo("MainScene", null);
    }
}
