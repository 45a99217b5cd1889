/*
 * Keeps a ranking of the table's robots plus one player row, rebuilt by InitRankData and re-sorted
 * by OnRank after each score change. Sort replaces listRank with a newly ordered list and rewrites
 * every row's Rank, which the lookups then read.
 */
using System.Collections.Generic;
using System.Linq;
using LocalModels.Bean;

/// <summary>
/// 排行榜：Rank 表里的机器人（分数固定）加上玩家，按分数从高到低排名
/// </summary>
public class RankDataModule : DataModuleBase<RankDataModule, Rank_Item, RankDataItem>
{
    /// <summary>
    /// 排行榜界面最多显示的名次
    /// </summary>
    private const int RankListMax = 100;

    /// <summary>
    /// 按名次排好的所有行
    /// </summary>
    private List<RankDataItem> listRank = new List<RankDataItem>();

    /// <summary>
    /// Null until the first InitRankData; OnRank compares its ActorId to choose between rebuilding
    /// and updating.
    /// </summary>
    private RankDataItem playerRank;

    public RankDataModule() : base(DataModuleManger.localModelManager.GetRank_ItemModelInstance().GetAllElements())
    {
    }

    /// <summary>
    /// 重建排行榜：机器人按表中分数，玩家按 score
    /// </summary>
    public void InitRankData(int playerId, int score)
    {
        listRank.Clear();
        // Robot rows are the same objects on each rebuild, so Sort simply overwrites their Rank.
        listRank.AddRange(listData);
        playerRank = new RankDataItem(playerId, score);
        // Added after the robots, so robots 120 and 80 with player 80 give ranks 1, 2 and 3.
        listRank.Add(playerRank);
        Sort();
    }

    /// <summary>
    /// 更新玩家分数并重新排名；玩家还不在榜上时先建榜
    /// </summary>
    public void OnRank(int playerId, int score)
    {
        if (playerRank == null || playerRank.ActorId != playerId)
        {
            InitRankData(playerId, score);
            return;
        }
        playerRank.Score = score;
        // Ties keep the previous order, so a player rising to a robot's score stays behind it and
        // one dropping to it stays ahead.
        Sort();
    }

    /// <summary>
    /// 玩家的名次（从 1 开始），还没建榜时为 0
    /// </summary>
    public int GetRankIndex()
    {
        return playerRank != null ? playerRank.Rank : 0;
    }

    /// <summary>
    /// 前 100 名，按名次排列
    /// </summary>
    public List<RankDataItem> GetRankList()
    {
        return listRank.Take(RankListMax).ToList();
    }

    /// <summary>
    /// 某个名次（从 1 开始）上的行，超出范围为 null
    /// </summary>
    public RankDataItem GetRankItem(int rankIndex)
    {
        if (rankIndex < 1 || rankIndex > listRank.Count)
        {
            return null;
        }
        // Rank 1 maps to index 0.
        return listRank[rankIndex - 1];
    }

    /// <summary>
    /// 分数高的在前；同分保持原来的先后（稳定排序），所以玩家追平时排在对方后面
    /// </summary>
    private void Sort()
    {
        listRank = listRank.OrderByDescending(o => o.Score).ToList();
        for (int i = 0; i < listRank.Count; i++)
        {
            listRank[i].Rank = i + 1;
        }
    }
}
