/*
 * Runs the ranking screen. Open starts the server-time fetch and calls Refresh, which sets the
 * network-dependent widgets. When online, Refresh also fills the rank list, the player's own rank
 * row, the reward refresh timer and the matching cooldown label. RankController is fetched and
 * handed this view in InitView, and it stores LastRank, which RefreshList compares with the
 * current rank to decide whether to animate. If the rank changed, the list jumps to the old
 * position, then scrolls to the new one behind a drag mask, and the self row tweens to
 * selfRankPos. Network change events, subscribed only between OnActive and OnDisActive, re-run
 * Refresh.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GameBase;
using TMPro;
using UnityEngine.UI.Extensions;
using DG.Tweening;
using Cfg;

public class UIRankView : UIBase
{
    /// <summary>
    /// 规则
    /// </summary>
    [UIItem("btnRule")] private Button btnRule;
    [UIItem("lblDes")] private Text lblDes;

    /// <summary>
    /// 奖励
    /// </summary>
    [UIItem("picRewardIcon")] private Image picRewardIcon;
    [UIItem("lblRefreshRewardTime")] private Text lblRefreshRewardTime;

    /// <summary>
    /// 排行榜
    /// </summary>
    [UIItem("ListRank")] private UIRankScrollView listRank;
    [UIItem("SelfRank")] private Transform rankSelf;
    public float RankTweenSpeed = 400;
    public Ease RankTweenEase;
    /// <summary>
    /// Target local position of the self rank row, replaced through SetMyRankPos; its default y of
    /// -293 is also the lower bound used by ClampPos.
    /// </summary>
    private Vector3 selfRankPos = new Vector3(0, -293, 0);

    /// <summary>
    /// 开始匹配
    /// </summary>
    [UIItem("btnStart")] private Button btnStart;
    [UIItem("GroupMatching")] private Transform groupMatching;
    [UIItem("picMatchingIcon")] private Image picMatchingIcon;
    [UIItem("lblStartMatchingText")] private Text lblStartMatchingText;
    /// <summary>
    /// 排行奖励
    /// </summary>
    [UIItem("btnReward")] private Button btnReward;

    /// <summary>
    /// 个人信息
    /// </summary>
    [UIItem("picSelfRankBg")] private Image picSelfRankBg;
    [UIItem("picSelfRankHead")] private Image picSelfRankHead;
    [UIItem("lblSelfRankName")] private Text lblSelfRankName;
    [UIItem("lblSelfScore")] private Text lblSelfScore;
    [UIItem("lblSelfRank")] private Text lblSelfRank;
    [UIItem("picSelfSegmentIcon")] private Image picSelfSegmentIcon;

    [UIItem("picRankDragMask")] private Transform picRankDragMask;
    [UIItem("lblMatchDuration")] private Text lblMatchDuration;

    /// <summary>
    /// 无网络
    /// </summary>
    [UIItem("GroupInfo")] private Transform groupInfo;
    [UIItem("GroupNet")] private Transform groupNet;

    /// <summary>
    /// Set in InitView, so InitView must run before anything that reads LastRank or
    /// RefreshRewardTime.
    /// </summary>
    private RankController _rankController;

    protected override void InitView()
    {
        base.InitView();
        GameTool.SetBtnFunc(btnRule, OnBtnRuleClick);
        GameTool.SetBtnFunc(btnStart, OnBtnStartMatching);
        GameTool.SetBtnFunc(btnReward, OnBtnRewardClicK);
        _rankController = GameManager.Instance.ControllerManager.GetController<RankController>();
        _rankController.SetView(this);
    }

    protected override void OnActive()
    {
        base.OnActive();
        // Subscribing here and unsubscribing in OnDisActive keeps the static event from calling
        // Refresh on a view that is not active.
        EventManager.ActionOnHaveNetChange += InstanceOnActionOnHaveNetChange;
    }

    protected override void OnDisActive()
    {
        base.OnDisActive();
        EventManager.ActionOnHaveNetChange -= InstanceOnActionOnHaveNetChange;
    }

    protected override void Open(params object[] values)
    {
        base.Open(values);
        // Paired with EndGetSeverTime in Close.
        GameManager.Instance.StartGetSeverTime();
        Refresh();
    }

    private void Refresh()
    {
        groupNet.gameObject.SetActive(!GameManager.NetAvailable);
        btnStart.interactable = GameManager.NetAvailable;
        groupMatching.gameObject.SetActive(GameManager.NetAvailable && GameManager.Instance.MatchingManager.IsMatching);
        // Sets the button material's "_Value" to 1 when offline and 0 when online.
        btnStart.image.material.SetFloat("_Value", GameManager.NetAvailable ? 0 : 1);

        // Both checks can pass; when the network is available the next block shows the list and
        // start button again, so it wins over this one.
        if (GameManager.Instance.IsLoginNotNetWork)
        {
            listRank.gameObject.SetActive(false);
            btnStart.gameObject.SetActive(false);
        }

        if (GameManager.NetAvailable)
        {
            listRank.gameObject.SetActive(true);
            btnStart.gameObject.SetActive(true);
            RefreshInfo();
            RefreshRewardTime();
        }
    }

    private void RefreshInfo()
    {
        RefreshList();
        RefeshSelfRank();
        RefreshMatchingCD();
    }

    /// <summary>
    /// isRefreshList is true from the start of a rank-change scroll until its callback, and
    /// isTweenMove is true while the self row tween runs; SetMyRankPos holds off moving the row
    /// while either is set.
    /// </summary>
    bool isRefreshList = false;
    bool isTweenMove = false;

    public void RefreshList()
    {
        picRankDragMask.gameObject.SetActive(false);
        listRank.UpdateData(DataModuleManger.GetDataModule<RankDataModule>().GetRankList());
        //检测是否不需要滚动到个人排行榜位置
        rankSelf.transform.localPosition = ClampPos(selfRankPos);
        // Ranks are 1-based and list indices 0-based: rank 37 jumps to index 36, and any rank
        // above 100 jumps to the top at index 0.
        if (_rankController.LastRank > 100)
            listRank.JumpTo(0, Alignment.Center);
        else
            listRank.JumpTo(_rankController.LastRank - 1, Alignment.Center);

        // Only when the rank differs from the one stored on the last refresh does the list scroll
        // from the old position to the new one.
        if (_rankController.LastRank != GameManager.Instance.PlayerInfo.RankIndex)
        {
            int index = 0;
            if (GameManager.Instance.PlayerInfo.RankIndex > 100)
                index = 0;
            else
                index = GameManager.Instance.PlayerInfo.RankIndex - 1;

            // The mask is shown before the scroll and hidden again when the scroll callback runs.
            picRankDragMask.gameObject.SetActive(true);
            isRefreshList = true;
            listRank.ScrollTo(index, 2, Alignment.Center, () =>
            {
                picRankDragMask.gameObject.SetActive(false);
                //播放个人排行榜进入的动效
                if (isRefreshList)
                {
                    isRefreshList = false;
                    // Tweens only if the row sits more than 1 unit from the stored target; the
                    // unclamped y is compared, but the row moves to the clamped position.
                    if (Mathf.Abs(selfRankPos.y - rankSelf.transform.localPosition.y) > 1)
                    {
                        isTweenMove = true;
                        // SetSpeedBased makes RankTweenSpeed a speed rather than a duration: at
                        // 400, a 586-unit move from -293 to 293 takes about 1.47 seconds.
                        rankSelf.transform.DOLocalMove(ClampPos(selfRankPos), RankTweenSpeed).SetEase(RankTweenEase).SetSpeedBased().OnComplete(() =>
                        {
                            isTweenMove = false;
                        });
                    }
                }
                else
                {
                    isTweenMove = false;
                }
            });
        }

        // Stored after the comparison, so the next refresh animates only if the rank changes
        // again.
        _rankController.LastRank = GameManager.Instance.PlayerInfo.RankIndex;
    }

    /// <summary>
    /// async void: the head icon is assigned first, then the texts, then the atlas lookups. A
    /// caller does not wait for this, and each field is set only after its load finishes.
    /// </summary>
    public async void RefeshSelfRank()
    {
        picSelfRankHead.sprite = await ResourcesManager.GetSprite(GameManager.Instance.PlayerInfo.Icon, "PlayerIcon/");
        lblSelfRankName.text = GameManager.Instance.PlayerInfo.Name;
        lblSelfRank.text = GameManager.Instance.PlayerInfo.RankIndex.ToString();
        lblSelfScore.text = GameManager.Instance.PlayerInfo.CumulativeScore.ToString();
        var atlasRankView = await ResourcesManager.GetSpriteAtlas("AtlasRankView");
        // Hidden by default; only ranks 1, 2 and 3 show a background, each with its own sprite
        // from the atlas.
        picSelfRankBg.gameObject.SetActive(false);
        switch (GameManager.Instance.PlayerInfo.RankIndex)
        {
            case 1:
                picSelfRankBg.gameObject.SetActive(true);
                picSelfRankBg.sprite = atlasRankView.GetSprite("UI_PHB_paihangkuang_03");
                break;
            case 2:
                picSelfRankBg.gameObject.SetActive(true);
                picSelfRankBg.sprite = atlasRankView.GetSprite("UI_PHB_paihangkuang_01");
                break;
            case 3:
                picSelfRankBg.gameObject.SetActive(true);
                picSelfRankBg.sprite = atlasRankView.GetSprite("UI_PHB_paihangkuang_02");
                break;
        }
        var atlasPublic = await ResourcesManager.GetSpriteAtlas("AtlasPublic");
        picSelfSegmentIcon.sprite = atlasPublic.GetSprite(GameManager.Instance.PlayerInfo.SegmentData.DataTemp.Icon);
    }

    private void OnBtnRuleClick()
    {

    }

    public void RefreshRewardTime()
    {
        lblRefreshRewardTime.text = GameTool.TimeToString(_rankController.RefreshRewardTime);
    }

    private void OnBtnStartMatching()
    {
        // ShowVideo is given no callback here, so matching starts straight away and does not wait
        // for the video.
        SDKManager.ShowVideo(ADTrigger.ClickStartMatch);
        GameManager.Instance.MatchingManager.StartMatching();
        ChangeMatchState();
    }

    public void RefreshMatchingDuration()
    {
        lblMatchDuration.text = GameTool.TimeToString(GameManager.Instance.MatchingManager.MatchDuration);
    }

    private void OnBtnRewardClicK()
    {
        SingleBase<UIManager>.getInstance.Open<UIRankRewardView>();
    }

    public void RefreshMatchingCD()
    {
        // Shows the remaining cooldown while it is above zero, otherwise the fixed start label.
        if (GameManager.Instance.MatchingManager.MatchingCD > 0)
            lblStartMatchingText.text = GameTool.TimeToString(GameManager.Instance.MatchingManager.MatchingCD);
        else
            lblStartMatchingText.text = "开始匹配";
    }

    public void SetMyRankPos(Vector3 pos)
    {
        selfRankPos = pos;
        // While a scroll or tween is running, only the target is stored; the tween callback then
        // moves the row there.
        if (!isTweenMove && !isRefreshList)
            rankSelf.transform.localPosition = ClampPos(selfRankPos);
    }

    private Vector3 ClampPos(Vector3 pos)
    {
        // Clamps only y to the range -293 to 293: -400 becomes -293, 120 is kept, and x and z pass
        // through unchanged.
        pos.y = Mathf.Clamp(pos.y, -293f, 293);
        return pos;
    }

    private void InstanceOnActionOnHaveNetChange(bool isNet)
    {
        // The isNet argument is ignored; Refresh reads GameManager.NetAvailable again itself.
        Refresh();
    }

    public void ChangeMatchState()
    {
        // Unlike Refresh, this shows the matching group from IsMatching alone, without checking
        // the network.
        groupMatching.gameObject.SetActive(GameManager.Instance.MatchingManager.IsMatching);
    }

    protected override void Close()
    {
        base.Close();
        GameManager.Instance.EndGetSeverTime();
    }
}
