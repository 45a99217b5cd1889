/*
 * Shows the player's segment, cumulative score and next reward tier above a list with one item for
 * each rank-reward entry. Open calls RefreshView and then RefreshList. Both are async void, so
 * they interleave at their awaits. RefreshView sets rankRewardDataItem before its first await, and
 * RefreshList later uses it to scroll to the earned reward. List items are kept in listItem and
 * reused on later openings.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;


/// <summary>
/// 段位奖励界面
/// </summary>
public class UIRankRewardView : UIBase
{
    [UIItem("picSegmentIcon")]
    private Image picSegmentIcon;

    [UIItem("lblScoreValue")]
    private Text lblScoreValue;

    [UIItem("lblNextRewardRankValue")]
    private Text lblNextRewardRankValue;

    [UIItem("Content")]
    private RectTransform content;

    [UIItem("btnClose")]
    private Button btnClose;

    /// <summary>
    /// Reused items. Any beyond the current data count stay hidden.
    /// </summary>
    private List<UIRankRewardItem> listItem = new List<UIRankRewardItem>();

    private RankRewardDataItem rankRewardDataItem;



    protected override void InitView()
    {
        base.InitView();
        GameTool.SetBtnFunc(btnClose, OnBtnCloseClick);
    }

    protected override void Open(params object[] values)
    {
        base.Open(values);
        RefreshView();
        RefreshList();
    }

    private async void RefreshView()
    {
        // Null when no reward has been earned yet at the current segment. Set before the await,
        // so RefreshList reads this opening's reward.
        rankRewardDataItem = DataModuleManger.GetDataModule<RankRewardDataModule>().GerBestRankReward(SingletonMono<GameManager>.Instance.PlayerInfo.SegmentData.DataTemp.ID);
        var atlas = await ResourcesManager.GetSpriteAtlas("AtlasPublic");
        picSegmentIcon.sprite = atlas.GetSprite(SingletonMono<GameManager>.Instance.PlayerInfo.SegmentData.DataTemp.Icon);
        lblScoreValue.text = SingletonMono<GameManager>.Instance.PlayerInfo.CumulativeScore.ToString();


        // Stays null when the top reward is already earned.
        RankRewardDataItem nextReward = null;
        if (rankRewardDataItem == null)
        {
            // With nothing earned yet, the next tier is the first entry of the reward table.
            nextReward = DataModuleManger.GetDataModule<RankRewardDataModule>().GetDataAll().First();
            lblNextRewardRankValue.text= DataModuleManger.GetDataModule<SegmentDataModule>().GetData(nextReward.DataTemp.Segment).DataTemp.Name;
        }
        else
        {
            // At the top reward there is no next tier, so a fixed text saying the highest reward
            // is reached is shown instead.
            if (rankRewardDataItem.DataTemp.ID == RankRewardDataModule.MaxRewardId)
            {
                lblNextRewardRankValue.text = "已是最高奖励";
            }
            else
            {
                // The next tier is the id one above the earned one: having earned reward 4 shows
                // the segment name of reward 5.
                nextReward = DataModuleManger.GetDataModule<RankRewardDataModule>().GetData(rankRewardDataItem.DataTemp.ID + 1);
                lblNextRewardRankValue.text = DataModuleManger.GetDataModule<SegmentDataModule>().GetData(nextReward.DataTemp.Segment).DataTemp.Name;
            }
        }
    }

    private void OnBtnCloseClick()
    {
        SingleBase<UIManager>.getInstance.Close<UIRankRewardView>();
    }

    private async void RefreshList()
    {
        // All items are hidden first; those still needed are shown again below.
        for (int i = 0; i < listItem.Count; i++)
        {
            listItem[i].gameObject.SetActive(false);
        }
        var listModuleData = DataModuleManger.GetDataModule<RankRewardDataModule>().GetDataAll();
        for (int i = 0; i < listModuleData.Length; i++)
        {
            RankRewardDataItem rankDataItem = listModuleData[i];
            if (i >= listItem.Count)
            {
                // The prefab load is awaited inside the loop, so new items are added one after
                // another.
                var prefab = await ResourcesManager.Load<UIRankRewardItem>("UIRankRewardItem", "Prefab/UI/Item/",".prefab");
                UIRankRewardItem item = GameObject.Instantiate<UIRankRewardItem>(prefab);
                item.transform.SetParent(content);
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = Vector3.zero;
                item.RefreshItem(rankDataItem);
                listItem.Add(item);
            }
            else
            {
                listItem[i].gameObject.SetActive(true);
                listItem[i].RefreshItem(rankDataItem);
            }
        }

        // rankRewardDataItem is set at the start of RefreshView; null when none is earned.
        if (rankRewardDataItem != null)
        {
            // Scrolls by the earned reward's id: id 1 gives y = 0, id 3 gives (3 - 1) * 135 = 270.
            content.anchoredPosition = new Vector2(0,( rankRewardDataItem.DataTemp.ID - 1) * 135);
        }
    }
}
