/*
 * Fills one cell of the leaderboard scroll list and positions it vertically. UpdateContent sets
 * the texts and the self marker right away, then awaits sprite atlases, so the frame art, segment
 * icon and head picture arrive later. UpdatePosition passes this cell's position to RankController
 * whenever the row belongs to the player.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// 排行榜的一行：名次、头像、名字、段位和积分。玩家自己的那一行高亮，并把位置告诉
/// RankController，排位页据此摆放“我的排名”条。
/// </summary>
public class UIItemRank : FancyScrollRectCell<RankDataItem, FancyScrollRectContext>
{
    [UIItem("picRankBg")] private Image picRankBg;
    [UIItem("lblRankIndex")] private Text lblRankIndex;
    [UIItem("picRankHead")] private Image picRankHead;
    [UIItem("lblRankName")] private Text lblRankName;
    [UIItem("picRankSegment")] private Image picRankSegment;
    [UIItem("lblRankScore")] private Text lblRankScore;
    [UIItem("picRankSelf")] private Image picRankSelf;

    private RankDataItem _data;
    private RankController _rankController;

    protected override void InitView()
    {
        base.InitView();
        _rankController = SingletonMono<GameManager>.Instance.ControllerManager.GetController<RankController>();
    }

    /// <summary>
    /// Compares the row's ActorId with the player's ID; false before any data has been set.
    /// </summary>
    private bool IsSelf => _data != null && _data.ActorId == SingletonMono<GameManager>.Instance.PlayerInfo.ID;

    public override async void UpdateContent(RankDataItem itemData)
    {
        _data = itemData;
        lblRankIndex.text = itemData.Rank.ToString();
        lblRankName.text = itemData.Name;
        lblRankScore.text = itemData.Score.ToString();
        picRankSelf.gameObject.SetActive(IsSelf);
        var atlasRankView = await ResourcesManager.GetSpriteAtlas("AtlasRankView");
        // 前三名有名次框，与“我的排名”条一致
        picRankBg.gameObject.SetActive(itemData.Rank <= 3);
        switch (itemData.Rank)
        {
            case 1:
                picRankBg.sprite = atlasRankView.GetSprite("UI_PHB_paihangkuang_03");
                break;
            case 2:
                picRankBg.sprite = atlasRankView.GetSprite("UI_PHB_paihangkuang_01");
                break;
            case 3:
                picRankBg.sprite = atlasRankView.GetSprite("UI_PHB_paihangkuang_02");
                break;
        }
        var segment = itemData.SegmentData;
        // Without segment data the segment image keeps whatever sprite it already had.
        if (segment != null)
        {
            var atlasPublic = await ResourcesManager.GetSpriteAtlas("AtlasPublic");
            picRankSegment.sprite = atlasPublic.GetSprite(segment.DataTemp.Icon);
        }
        picRankHead.sprite = await ResourcesManager.GetSprite(itemData.Icon, "PlayerIcon/");
    }

    /// <summary>
    /// 纵向排列；自己那一行即使滚出视口也上报位置，“我的排名”条会停在列表边缘
    /// </summary>
    protected override void UpdatePosition(float position, float viewportPosition)
    {
        // Only y comes from viewportPosition; x is always 0.
        var pos = new Vector3(0, viewportPosition, 0);
        transform.localPosition = pos;
        if (IsSelf)
        {
            _rankController.SetMyRankPos(pos);
        }
    }
}
