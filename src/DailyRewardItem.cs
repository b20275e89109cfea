/*
 * Holds one reward: an item name, a count, and a rate that the daily popup uses as a cumulative
 * roll threshold.
 */
using PriveLio;

using UnityEngine;


public class DailyRewardItem
{
    public int rate;
    public string itemName = "bunnycoin";
    public int itemCount = 5;

    public DailyRewardItem(string _itemName, int _itemCount, int _rate)
    {
        itemName = _itemName;
        itemCount = _itemCount;
        rate = _rate;
    }
}
