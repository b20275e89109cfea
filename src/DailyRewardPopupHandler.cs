/*
 * Runs the daily reward pick. On enter, every cell is reset and its root scaled to zero, then the
 * roots pop in one after another. When a cell is tapped, a roll from 1 to 100 picks its reward and
 * the remaining rewards are dealt at random to the other cells. The next claim time is saved to
 * PlayerPrefs and the reward is added to the wallet, and only then does the chosen cell reveal,
 * followed by the others and then the popup closing. curtain2 is switched on during the intro and
 * stays on after a tap.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using PriveLio;
using Holoville.HOTween;

using UnityEngine;

using UnityEngine.UI;

using PopUpOption = EasyPopupController.PopUpOption;


public class DailyRewardPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject curtain;

    public GameObject curtain2;
    public List<GameObject> listRootDaily;
    public List<DailyCell> dailyCells;
    public ParticleSystem particle;

    /// <summary>
    /// Rates are ascending cumulative upper bounds ending at 100, so each entry's chance is the gap
    /// from the previous one. The chances are 20, 15, 10 and 5 percent for the coin amounts, then
    /// 15, 10, 10, 10 and 5 percent for the boosters, which sum to 100.
    /// </summary>
    private DailyRewardItem[] rewardItems = {
                                                    new DailyRewardItem("bunnycoin", 5, 20), new DailyRewardItem("bunnycoin", 10, 35), new DailyRewardItem("bunnycoin", 15, 45),
                                                    new DailyRewardItem("bunnycoin", 20, 50), new DailyRewardItem("fire", 1, 65), new DailyRewardItem("firecracker", 1, 75),
                                                    new DailyRewardItem("lightning", 1, 85), new DailyRewardItem("rainbow", 1, 95), new DailyRewardItem("superguide", 1, 100)
                                                };

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        for (int i = 0; i < dailyCells.Count; i++)
        {
            dailyCells[i].Init();
            // listRootDaily is indexed in step with dailyCells, so it needs at least as many
            // entries.
            listRootDaily[i].transform.localScale = Vector3.zero;
        }

        StartCoroutine(CoStartAnimation());
    }

    public void OnLeavePopup()
    {
    }

    private void OnClickItem(tk2dUIItem item)
    {
        curtain2.SetActive(true);
        DailyCell cell = item.GetComponent<DailyCell>();

        // The integer overload excludes the upper bound, so the roll lies in 1..100 and always
        // meets the last rate of 100.
        int roll = UnityEngine.Random.Range(1, 101);
        List<DailyRewardItem> leftoverItems = new List<DailyRewardItem>();
        bool isSet = false;

        //당첨 체크
        for (int i = 0; i < rewardItems.Length; i++)
        {
            // The first entry whose rate is at least the roll wins; for example, a roll of 40
            // passes 20 and 35 and stops at the 15-coin entry with rate 45. isSet sends every
            // later match to the leftovers.
            if (roll <= rewardItems[i].rate && !isSet)
            {
                cell.SetData(rewardItems[i]);
                isSet = true;
            }
            else
                leftoverItems.Add(rewardItems[i]);
        }

        // 당첨 이외의 것을 끝업이 배정
        for(int i = 0; i < dailyCells.Count; i++)
        {
            // 당첨자 제외
            if (cell == dailyCells[i])
                continue;

            // Each other cell takes a random leftover and removes it, so no reward repeats. There
            // are only eight leftovers, so the board can hold at most nine cells.
            int rand = UnityEngine.Random.Range(0, leftoverItems.Count);
            dailyCells[i].SetData(leftoverItems[rand]);
            leftoverItems.RemoveAt(rand);
        }

        // 24시간 저장
        DateTime nextTime = DateTime.Now.AddDays(1);
        // The next claim time is the local time one day ahead, written in a fixed pattern.
        PlayerPrefs.SetString("dailyRewardDate", nextTime.ToString("yyyy/MM/dd HH:mm:ss"));
        PlayerPrefs.Save();
        // The reward is granted and saved when the cell is tapped, before any reveal animation
        // runs.
        PriveLio.Wallet.Gain(cell.rewardItem.itemName, cell.rewardItem.itemCount, "DAILY_REWARD");
        PriveLio.Wallet.Save();

        StartCoroutine(CoOpenItem(cell));
    }

    private IEnumerator CoStartAnimation()
    {
        yield return new WaitForSeconds(0.6f);

        curtain2.SetActive(true);
        for (int i = 0; i < listRootDaily.Count; i++)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.Play("bubble_fall", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);
            // Each root scales up over 0.1 s but the next one starts 0.05 s later, so neighbouring
            // pops overlap.
            HOTween.To(listRootDaily[i].gameObject.transform, 0.1f, new TweenParms().Prop("localScale", Vector3.one));
            yield return new WaitForSeconds(0.05f);
        }

        yield return new WaitForSeconds(0.1f);
        curtain2.SetActive(false);
    }

    private IEnumerator CoOpenItem(DailyCell cell)
    {
        // Waits for the chosen cell's reveal to finish before the celebration particle and sound
        // play.
        yield return StartCoroutine(cell.CoOpenAnimation(true));

        particle.Play();
        SingletonMonoBehaviour<SoundManager>.Instance.Play("common_congrat", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1.0f, false);

        yield return new WaitForSeconds(1.0f);

        for (int i = 0; i < dailyCells.Count; i++)
        {
            if (cell == dailyCells[i])
                continue;

            // The other reveals are started without waiting for them and are staggered 0.1 s
            // apart, so they overlap.
            StartCoroutine(dailyCells[i].CoOpenAnimation(false));
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(1.0f);

        Scene.ClosePopup("DailyRewardPopup");
    }
}
