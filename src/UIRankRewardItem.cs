/*
 * Shows one rank-reward row and lets the player claim it. InitView must run before RefreshItem,
 * because it caches the rank controller and creates the reward list. The row's state comes from
 * two sources: whether the controller has marked the reward ID as received, and whether the ID is
 * among the rewards for the player's current RankIndex. So the state is worked out again after
 * every SendReward rather than assumed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 段位奖励条目：段位图标和名字、奖励列表，以及领取状态（已领取 / 可领取 / 未达成）。
/// 可领取的条件与 GameManager.CheckRankReward 一致：在当前排名可得的奖励中且本赛季未领取。
/// </summary>
public class UIRankRewardItem : UIBase
{
    [UIItem("picSegmentIcon")] private Image picSegmentIcon;
    [UIItem("lblSegmentName")] private Text lblSegmentName;
    [UIItem("GroupReward")] private Transform groupReward;
    [UIItem("btnGet")] private Button btnGet;
    [UIItem("picReceived")] private Image picReceived;
    [UIItem("lblNotReach")] private Text lblNotReach;

    private RankController _rankController;
    private RankRewardDataItem _dataItem;
    private UIRewardList rewardList;

    protected override void InitView()
    {
        base.InitView();
        _rankController = SingletonMono<GameManager>.Instance.ControllerManager.GetController<RankController>();
        rewardList = new UIRewardList(groupReward);
        GameTool.SetBtnFunc(btnGet, OnBtnGetClick);
    }

    public async void RefreshItem(RankRewardDataItem dataItem)
    {
        _dataItem = dataItem;
        // State is set before any await. A row with a missing segment still shows its status,
        // because the return below skips only the name and icon.
        RefreshState();
        // The reward list loads on its own and is not awaited, so the segment name and icon do not
        // wait for reward cards.
        _ = rewardList.Refresh(dataItem.DicReward);
        var segment = DataModuleManger.GetDataModule<SegmentDataModule>().GetData(dataItem.DataTemp.Segment);
        if (segment == null)
        {
            lblSegmentName.text = "";
            return;
        }
        lblSegmentName.text = segment.DataTemp.Name;
        var atlas = await ResourcesManager.GetSpriteAtlas("AtlasPublic");
        picSegmentIcon.sprite = atlas.GetSprite(segment.DataTemp.Icon);
    }

    private bool CanGet()
    {
        // Matches by table ID, so any entry in the current rank's list with the same ID counts as
        // reachable.
        return DataModuleManger.GetDataModule<RankRewardDataModule>().GetRankRewardList(SingletonMono<GameManager>.Instance.PlayerInfo.RankIndex).Any(o => o.DataTemp.ID == _dataItem.DataTemp.ID);
    }

    private void RefreshState()
    {
        bool isReceived = _rankController.IsReceived(_dataItem.DataTemp.ID);
        // Exactly one of the three markers shows. If received, only picReceived shows; if not
        // received and reachable, only the button; otherwise only lblNotReach.
        bool canGet = !isReceived && CanGet();
        picReceived.gameObject.SetActive(isReceived);
        btnGet.gameObject.SetActive(canGet);
        lblNotReach.gameObject.SetActive(!isReceived && !canGet);
    }

    private void OnBtnGetClick()
    {
        // The click checks the same conditions again, because rank or received state may have
        // changed since the row was last refreshed.
        if (_dataItem == null || _rankController.IsReceived(_dataItem.DataTemp.ID) || !CanGet())
        {
            return;
        }
        _rankController.SendReward(_dataItem);
        // 领取后可能领取不到（没有赛季信息），以实际状态为准
        if (_rankController.IsReceived(_dataItem.DataTemp.ID))
        {
            PopupBoxManager.ShowTip("领取成功");
        }
        // Shown state follows what the controller reports after the send, whether or not the claim
        // succeeded.
        RefreshState();
        // 刷新奖励红点
        SingletonMono<GameManager>.Instance.CheckRankReward();
    }
}
