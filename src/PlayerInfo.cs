/*
 * Holds the player's inventory counts, completed chapter games, win and score totals and ranking,
 * and stores them as JSON in PlayerPrefs. Init loads or creates the player, and OnSerializable
 * writes it back under the same key. Resource changes go through AddRes and CostRes, which update
 * the count dictionary and then raise EventManager's resource-changed event with the new total.
 * OnWin and RefreshRank derive the segment and rank from the segment and rank data modules.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class PlayerInfo : ActorInfo
{
    /// <summary>
    /// Maps item id to held count; an id absent from it reads as zero in GetResNum but fails
    /// IsHaveRes.
    /// </summary>
    [JsonProperty]
    protected Dictionary<int, int> dicPlayerPackge = new Dictionary<int, int>();
    /// <summary>
    /// 章节 游戏Id
    /// </summary>
    [JsonProperty]
    protected Dictionary<int, List<int>> dicCompleteChapterID = new Dictionary<int, List<int>>();

    [JsonProperty]
    public int WinCount { get; private set; }
    [JsonProperty]
    public int BestScore { get; private set; }
    /// <summary>
    /// 累积得分
    /// </summary>
    [JsonProperty]
    public int CumulativeScore { get; private set; }
    [JsonProperty]
    public int RankIndex { get; private set; }

    /// <summary>
    /// Not marked for serialization; OnWin, RefreshRank and InitCumulativeScore recompute it from
    /// the cumulative score.
    /// </summary>
    public SegmentDataItem SegmentData { get; private set; }

    /// <summary>
    /// Both modules are fetched in each constructor, including the parameterless one a deserializer
    /// can use, because AddRes needs them.
    /// </summary>
    protected ItemDataModule _itemDataModule;
    protected PackageDataModule _packageDataModule;

    public PlayerInfo()
    {
        _itemDataModule = DataModuleManger.GetDataModule<ItemDataModule>();
        _packageDataModule = DataModuleManger.GetDataModule<PackageDataModule>();
    }

    public PlayerInfo(int id, int headId, string name) : base(id, name, headId)
    {
        _itemDataModule = DataModuleManger.GetDataModule<ItemDataModule>();
        _packageDataModule = DataModuleManger.GetDataModule<PackageDataModule>();
    }

    public static PlayerInfo Init()
    {
        PlayerInfo instance = null;

        string dataJson = PlayerPrefsTools.GetData("PlayerInfoDataJson", "");
        if (string.IsNullOrEmpty(dataJson))
        {
            instance = new PlayerInfo(1001, 1, "名侦探");

            // 初始资源
            instance.AddRes((int)GameItemType.Energy, 5);
            instance.AddRes((int)GameItemType.Coins, 1000);
            instance.AddRes((int)GameItemType.ItemTip, 3);
        }
        else

        {
            try
            {
                instance = JsonConvert.DeserializeObject<PlayerInfo>(dataJson);
            }
            catch
            {
                // A parse failure yields a new player without the starting resources granted
                // above.
                instance = new PlayerInfo(1001, 1, "名侦探");
            }
        }

        // Runs for loaded, new and fallback players alike.
        instance.InitHead();

        return instance;
    }

    public void OnSerializable()
    {
        PlayerPrefsTools.SetData("PlayerInfoDataJson", JsonConvert.SerializeObject(this));
    }

    /// <summary>
    /// Package items are opened rather than stored: each of the num copies adds the package's whole
    /// reward dictionary through AddResList, and those rewards may be packages themselves. Other
    /// items add num to the current count, e.g. holding 3 and adding 2 stores 5.
    /// </summary>
    public async void AddRes(int itemId, int num, bool isShowTip = false)
    {
        ItemDataItem itemData = _itemDataModule.GetData(itemId);
        if (itemData.DataTemp.ItemType == (int)ItemType.Package)
        {
            PackageDataItem packageData = _packageDataModule.GetData(itemData.DataTemp.ItemSP);
            for (int i = 0; i < num; i++)
            {
                AddResList(packageData.dicReward, isShowTip);
            }
        }
        else
        {
            int count = 0;
            if (!dicPlayerPackge.TryGetValue(itemId, out count))
            {
                dicPlayerPackge[itemId] = 0;
            }
            dicPlayerPackge[itemId] = count + num;
            // The count is stored before the await. With isShowTip, the change event fires only
            // after the atlas loads and the popup is shown; without it, the event fires
            // synchronously.
            if (isShowTip)
            {
                SingleBase<SoundManager>.getInstance.PlaySound(SoundName.GetItem);

                var atlas = await ResourcesManager.GetSpriteAtlas("AtlasGameItem");

                PopupBoxManager.Show(new PopupBoxData()
                {
                    PopupBoxType = PopupBoxType.Yes,
                    title = "获得物品",
                    info = $"恭喜获得{num} {itemData.DataTemp.ItemName}",
                    num = num,
                    icon = atlas.GetSprite(itemData.DataTemp.ItemIcon),
                    btnYesText = "确定"
                });
            }
            // Listener exceptions are logged, so the stored change stands and the caller is not
            // interrupted.
            try
            {
                EventManager.TriggerActionOnResNumChanged(itemId, dicPlayerPackge[itemId]);
            }
            catch (Exception exp)
            {
                Debug.LogException(exp);
            }
        }
    }

    public void AddResList(Dictionary<int, int> dicRes, bool isShowTip = false)
    {
        foreach (var item in dicRes)
        {
            AddRes(item.Key, item.Value, isShowTip);
        }
    }

    /// <summary>
    /// Returns false for an id never held, even when num is zero.
    /// </summary>
    public bool IsHaveRes(int itemId, int num)
    {
        int count = 0;
        if (!dicPlayerPackge.TryGetValue(itemId, out count))
        {
            return false;
        }
        return count >= num;
    }

    public int GetResNum(int itemId)
    {
        int count = 0;
        dicPlayerPackge.TryGetValue(itemId, out count);
        return count;
    }

    /// <summary>
    /// Deducts only when at least num is held, e.g. 3 held with a cost of 4 returns false and
    /// leaves 3. On success the use sound plays for the three consumable item types before the
    /// event is raised.
    /// </summary>
    public bool CostRes(int itemId, int num)
    {
        if (IsHaveRes(itemId, num))
        {
            dicPlayerPackge[itemId] -= num;

            GameItemType gameItemType = (GameItemType)itemId;
            switch (gameItemType)
            {
                case GameItemType.ItemMask:
                case GameItemType.ItemTip:
                case GameItemType.ItemAddTime:
                    SingleBase<SoundManager>.getInstance.PlaySound(SoundName.UseItem);
                    break;
            }

            try
            {
                EventManager.TriggerActionOnResNumChanged(itemId, dicPlayerPackge[itemId]);
            }
            catch (Exception exp)
            {
                Debug.LogException(exp);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// 完成章节
    /// </summary>
    public void LevelComplete(int chapterID, int chapterGameId)
    {
        // Each game id is recorded once per chapter, and the chapter's list is created on its
        // first completion.
        if (dicCompleteChapterID.TryGetValue(chapterID, out List<int> listChapterGameId))
        {
            if (!listChapterGameId.Contains(chapterGameId))
                listChapterGameId.Add(chapterGameId);
        }
        else
        {
            dicCompleteChapterID[chapterID] = new List<int>();
            dicCompleteChapterID[chapterID].Add(chapterGameId);
        }
    }

    public bool IsChapterGameIdComplete(int chapterId,int chapterGameId)
    {
        if (dicCompleteChapterID.TryGetValue(chapterId, out List<int> listChapterGameId))
        {
            if (listChapterGameId.Contains(chapterGameId))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Raises the win count and cumulative score, re-derives the segment from the new total and
    /// keeps the highest single score, e.g. a best of 80 and a win of 95 becomes 95.
    /// </summary>
    public void OnWin(int score)
    {
        WinCount++;
        CumulativeScore += score;

        SegmentData = DataModuleManger.GetDataModule<SegmentDataModule>().GetDataByScore(CumulativeScore);
        if (score > BestScore)
        {
            BestScore = score;
        }
    }

    /// <summary>
    /// Submits the score to the rank module, then sets the controller's LastRank. Normally that is
    /// the previous RankIndex, but while RankIndex is still 0 it is the newly read index, so the
    /// first refresh shows no change. E.g. a rank of 5 then 3 gives LastRank 5 and RankIndex 3.
    /// </summary>
    public void RefreshRank()
    {
        SegmentData = DataModuleManger.GetDataModule<SegmentDataModule>().GetDataByScore(CumulativeScore);

        DataModuleManger.GetDataModule<RankDataModule>().OnRank(ID, CumulativeScore);
        bool isFirst = RankIndex == 0;
        if (!isFirst)
        {
            GameManager.Instance.ControllerManager.GetController<RankController>().LastRank = RankIndex;
        }
        RankIndex = DataModuleManger.GetDataModule<RankDataModule>().GetRankIndex();
        if (isFirst)
        {
            GameManager.Instance.ControllerManager.GetController<RankController>().LastRank = RankIndex;
        }
    }

    /// <summary>
    /// Resets only the cumulative score and its segment; wins, best score and rank are kept.
    /// </summary>
    public void InitCumulativeScore()
    {
        CumulativeScore = 0;
        SegmentData = DataModuleManger.GetDataModule<SegmentDataModule>().GetDataByScore(CumulativeScore);
    }
}
