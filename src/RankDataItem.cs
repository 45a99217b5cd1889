using LocalModels.Bean;

/// <summary>
/// 排行榜的一行：表里的机器人，或玩家自己（玩家行没有表数据，DataTemp 为 null）
/// </summary>
public class RankDataItem : DataItemBase<Rank_Item>
{
    /// <summary>
    /// 机器人为 Rank 表的 id，玩家为玩家Id
    /// </summary>
    public int ActorId { get; private set; }

    /// <summary>
    /// 累积分
    /// </summary>
    public int Score { get; internal set; }

    /// <summary>
    /// 名次，从 1 开始
    /// </summary>
    public int Rank { get; internal set; }

    public RankDataItem(Rank_Item t) : base(t)
    {
        ActorId = t.id;
        Score = t.Score;
    }

    public RankDataItem(int playerId, int score) : base(null)
    {
        ActorId = playerId;
        Score = score;
    }

    /// <summary>
    /// 玩家行跟随玩家当前的名字
    /// </summary>
    public string Name
    {
        get { return DataTemp != null ? DataTemp.Name : SingletonMono<GameManager>.Instance.PlayerInfo.Name; }
    }

    /// <summary>
    /// 头像（PlayerIcon 下的图片名），玩家行跟随玩家当前的头像
    /// </summary>
    public string Icon
    {
        get { return DataTemp != null ? DataTemp.Icon : SingletonMono<GameManager>.Instance.PlayerInfo.Icon; }
    }

    /// <summary>
    /// 分数对应的段位
    /// </summary>
    public SegmentDataItem SegmentData
    {
        get { return DataModuleManger.GetDataModule<SegmentDataModule>().GetDataByScore(Score); }
    }
}
