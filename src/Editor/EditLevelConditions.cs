using UnityEngine;
using System;

/// <summary>
/// Condition panel of the level editor. The inputs are plain fields; the OnClick* buttons raise the
/// events EditSceneHandler listens to. levelIndex and otherIndex are 1-based level numbers.
/// </summary>
public class EditLevelConditions : MonoBehaviour
{
    public event Action<int> OnLevelLoad;
    public event Action<int> OnDeleteLevel;
    public event Action<int> OnNew;
    public event Action<int> OnAdd;
    public event Action<int> OnSaveLevel;
    public event Action<int, int> OnChangeLevel;
    public event Action<int, int> OnCopyLevel;
    public event Action OnChangeClearType;
    public event Action OnPorting;

    public string packageName = "episode1";
    public int levelIndex = 1;
    public int levelLength;
    // The level swapped with (OnClickChange) or copied from (OnClickCopy).
    public int otherIndex = 1;

    public int move;
    public int rewardCoin;
    public BubbleColor[] color;
    public BubbleColor[] fixedBubble;
    public int[] starCount;
    public EditClearType clearType;
    public int babyCount;
    public int wolfTurn;
    public int wolfBubbleCount;
    public int carrotCount;
    public BubbleItems[] items;

    // "package_number" entries separated by commas, number 1-based; written as portingPackage.
    public string porting = "";
    public string portingPackage = "";

    void Awake()
    {
        Init();
    }

    /// <summary>
    /// Default conditions of a new level. The package and level selection are kept.
    /// </summary>
    public void Init()
    {
        move = 20;
        rewardCoin = 0;
        color = new BubbleColor[] { BubbleColor.red, BubbleColor.green, BubbleColor.blue, BubbleColor.yellow, BubbleColor.purple, BubbleColor.orange };
        fixedBubble = new BubbleColor[0];
        starCount = new int[] { 1000, 2000, 3000 };
        clearType = EditClearType.AllBurst;
        babyCount = 0;
        wolfTurn = 0;
        wolfBubbleCount = 0;
        carrotCount = 0;
        items = new BubbleItems[0];
    }

    // OnLevelLoad takes the 1-based number.
    public void OnClickLoad()
    {
        OnLevelLoad?.Invoke(levelIndex);
    }

    public void OnClickPrev()
    {
        if (levelIndex <= 1) return;
        levelIndex--;
        OnLevelLoad?.Invoke(levelIndex);
    }

    public void OnClickNext()
    {
        if (levelIndex >= levelLength) return;
        levelIndex++;
        OnLevelLoad?.Invoke(levelIndex);
    }

    // Appends a blank level; the scene selects it and sets levelIndex.
    public void OnClickNew()
    {
        OnNew?.Invoke(levelIndex);
    }

    // Inserts a blank level at the current 0-based position; it becomes the level shown at levelIndex.
    public void OnClickAdd()
    {
        OnAdd?.Invoke(levelIndex - 1);
    }

    public void OnClickSave()
    {
        OnSaveLevel?.Invoke(levelIndex - 1);
    }

    // 0-based. The scene then shows the level now at that position, or the new last one.
    public void OnClickDelete()
    {
        OnDeleteLevel?.Invoke(levelIndex - 1);
        levelIndex = Mathf.Min(levelIndex, levelLength);
    }

    // 0-based swap of the current level with otherIndex.
    public void OnClickChange()
    {
        OnChangeLevel?.Invoke(levelIndex - 1, otherIndex - 1);
    }

    // 0-based: copies level otherIndex over the current one.
    public void OnClickCopy()
    {
        OnCopyLevel?.Invoke(levelIndex - 1, otherIndex - 1);
    }

    public void OnClickClearType()
    {
        OnChangeClearType?.Invoke();
    }

    public void OnClickPort()
    {
        OnPorting?.Invoke();
    }
}
