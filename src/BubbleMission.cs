/*
 * Shows the level's clear goal as an icon and a count/target label, and animates each collected
 * goal bubble into that label. Init picks the goal by priority (all-burst hides the panel, then
 * baby, carrot, wolf) and destroys icons and landed babies left over from a previous round.
 * SetMission spawns a flying icon, raises the saved lifetime counter for that bubble type, and
 * only when the icon's path tween finishes raises count and rewrites the label. LandingBaby
 * separately parks a baby figure at a given position after the bubble's effect time, and Clear
 * flags all parked babies.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using System.Collections;
using System.Collections.Generic;
using TMPro;

using CommonBehaviour;



public class BubbleMission : MonoBehaviour
{
    public tk2dSprite missionSprite;
    public TextMeshPro missionText;

    /// <summary>
    /// Read by SetMission and its tween callbacks, so Init must run before any SetMission.
    /// </summary>
    private Data.ClearCondition clearCondition;
    /// <summary>
    /// Goals completed so far; raised only when an icon finishes flying, so the label trails the
    /// pops by about a second.
    /// </summary>
    private int count = 0;
    public ParticleSystem starParticle;

    /// <summary>
    /// Kept so Init can destroy leftovers; icons already destroyed by their tweens stay in the list
    /// and fail Unity's null check for destroyed objects, so they are skipped.
    /// </summary>
    private List<MissionIconHandler> missionIcons = new List<MissionIconHandler>();
    private List<LandingBabyHandler> landingBabys = new List<LandingBabyHandler>();

    public void Init(Data.ClearCondition _clearCondition)
    {
        this.clearCondition = _clearCondition;
        this.count = 0;

        // If more than one goal flag is set, only the first in this order is shown; with none set,
        // the panel's active state is left as it was.
        if (clearCondition.isAllBurst)
        {
            this.gameObject.SetActive(false);
        }
        else if (clearCondition.isGetBaby)
        {
            this.gameObject.SetActive(true);
            this.missionSprite.spriteName = "icon_baby";
            this.missionText.text = string.Format("{0}/{1}", this.count, this.clearCondition.getBabyCount);
        }
        else if (clearCondition.isGetCarrot)
        {
            this.gameObject.SetActive(true);
            this.missionSprite.spriteName = "icon_goal_carrots";
            this.missionText.text = string.Format("{0}/{1}", this.count, this.clearCondition.getCarrotCount);
        }
        else if (clearCondition.isKillWolf)
        {
            this.gameObject.SetActive(true);
            this.missionSprite.spriteName = "icon_goal_wolf";
            // The wolf goal always shows a target of 1.
            this.missionText.text = string.Format("{0}/{1}", this.count, 1);
        }

        this.InitClearMissionIcons();
        this.InitClearLandingBabys();
    }

    private void InitClearMissionIcons()
    {
        for (int i = 0; i < this.missionIcons.Count; ++i)
        {
            if (this.missionIcons[i] != null)
            {
                Destroy(this.missionIcons[i].gameObject);
            }
        }

        this.missionIcons.Clear();
    }

    private void InitClearLandingBabys()
    {
        for (int i = 0; i < this.landingBabys.Count; ++i)
        {
            if (this.landingBabys[i] != null)
            {
                Destroy(this.landingBabys[i].gameObject);
            }
        }

        this.landingBabys.Clear();
    }

    /// <summary>
    /// With a goal shown, every call makes an icon even for types other than baby, carrot and wolf;
    /// such an icon keeps its default sprite and still raises count and rewrites the label when it
    /// lands.
    /// </summary>
    public void SetMission(BubbleHandler bubble)
    {
        if (this.clearCondition.isAllBurst)
        {
            // 다터트려야 함.
            return;
        }

        MissionIconHandler missionIcon = Widget.Create<MissionIconHandler>();
        missionIcon.transform.parent = this.transform;
        missionIcon.transform.position = bubble.transform.position;
        missionIcon.transform.localScale = Vector3.one * Coordinate.sizeX;
        missionIcon.name = "missionIcon";

        this.missionIcons.Add(missionIcon);

        if (bubble.bubbleInfo.t == (int)BubbleType.baby)
        {
            missionIcon.sprite.spriteName = "icon_baby";

            DataContainer<Data.Root>.Data.userdata.record.BubblePopBabyCount++;
        }
        else if (bubble.bubbleInfo.t == (int)BubbleType.Carrot)
        {
            SoundManager.Instance.Play("mission_carrot", Director.Instance.volumeRate);

            missionIcon.sprite.spriteName = "icon_goal_carrots";

            DataContainer<Data.Root>.Data.userdata.record.BubblePopCarrotCount++;
        }
        else if (bubble.bubbleInfo.t == (int)BubbleType.Wolf)
        {
            missionIcon.sprite.spriteName = "icon_goal_wolf";

            DataContainer<Data.Root>.Data.userdata.record.BubblePopWolfCount++;
        }

        Vector3[] path = new Vector3[3];

        // Both ends are pulled 10 units along negative z, off the board's plane.
        Vector3 originPoint = bubble.transform.position + Vector3.back * 10f;
        Vector3 endPoint = missionSprite.transform.position + Vector3.back * 10f;

        path[0] = originPoint;

        // Middle control point: a random x within 2 units of the start, 2 units lower, and a
        // further 10 units along negative z. Example: a bubble at (3, 5, 0) gives a start of (3,
        // 5, -10) and a middle point with x in 1..5, y 3 and z -20.
        path[1] = new Vector3(Random.Range(originPoint.x - 2f, originPoint.x + 2f), originPoint.y - 2f, originPoint.z) + Vector3.back * 10f;
        path[2] = endPoint;

        // The star particles play once the whole sequence, including the path tween, has ended.
        Sequence seq = new Sequence(new SequenceParms().OnComplete
        (
            delegate
            {
                this.starParticle.Play();
            }
        ));

        TweenParms parm = new TweenParms().Prop("position", new PlugVector3Path(path, PathType.Curved)).Ease(EaseType.EaseInOutSine).OnComplete

        (
            delegate
            {
                SoundManager.Instance.Play("mission_comp", Director.Instance.volumeRate);

                this.count++;

                Destroy(missionIcon.gameObject);

                if (clearCondition.isGetBaby)
                {
                    this.missionText.text = string.Format("{0}/{1}", this.count, this.clearCondition.getBabyCount);
                }
                else if (clearCondition.isGetCarrot)
                {
                    this.missionText.text = string.Format("{0}/{1}", this.count, this.clearCondition.getCarrotCount);
                }
                else if (clearCondition.isKillWolf)
                {
                    this.missionText.text = string.Format("{0}/{1}", this.count, 1);
                }
            }
        );

        // Flight time is drawn per icon between 0.9 and 1.1 seconds; the icon grows to 3x scale
        // over the first half and returns to 1x over the second, while moving along the path the
        // whole time.
        float time = Random.Range(0.9f, 1.1f);

        seq.Insert(0f, HOTween.To(missionIcon.transform, time / 2.0f, new TweenParms().Prop("localScale", Vector3.one * 3.0f)));
        seq.Insert(time / 2.0f, HOTween.To(missionIcon.transform, time / 2.0f, new TweenParms().Prop("localScale", Vector3.one)));
        seq.Insert(0f, HOTween.To(missionIcon.transform, time, parm));
        seq.Play();

        // Babies already parked play CoHappy on each baby pop; the baby landed for this bubble, if
        // any, is added later by CoLandingBaby and so is not among them yet.
        if (bubble.bubbleInfo.t == (int)BubbleType.baby)
        {
            LandingHappy();
        }
    }

    public void LandingBaby(BubbleHandler bubble, GameObject babyPosition)
    {
        StartCoroutine(CoLandingBaby(bubble, babyPosition));
    }

    /// <summary>
    /// Waits the bubble's effectTime before spawning, so the bubble's position is read after the
    /// delay; the figure is parented to babyPosition and recorded so Init can destroy it.
    /// </summary>
    IEnumerator CoLandingBaby(BubbleHandler bubble, GameObject babyPosition)
    {
        yield return new WaitForSeconds(bubble.effectTime);

        SoundManager.Instance.Play("mission_baby", Director.Instance.volumeRate);

        Vector3 currentPosition = bubble.transform.position + Vector3.back * 10f;

        LandingBabyHandler landingBaby = Widget.Create<LandingBabyHandler>();
        landingBaby.transform.parent = babyPosition.transform;
        landingBaby.transform.position = currentPosition;
        landingBaby.transform.localScale = Vector3.one * Coordinate.sizeX;
        landingBaby.name = "landingBaby";

        this.landingBabys.Add(landingBaby);
        landingBaby.Play(babyPosition);
    }

    private void LandingHappy()
    {
        for (int i = 0; i < this.landingBabys.Count; ++i)
        {
            StartCoroutine(this.landingBabys[i].CoHappy());
        }
    }
    

    /// <summary>
    /// Sets IsClear on every parked baby without removing any of them.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < this.landingBabys.Count; ++i)
        {

             this.landingBabys[i].IsClear = true;
            
        }
    }
}
