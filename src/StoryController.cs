/*
 * Keeps saved story progress per chapter: which chapter games are done (dicStory), which chapters
 * are complete, a per-chapter game type, and a difficulty level and experience for each chapter.
 * Completing a game adds its ID to the chapter's list. When every ID in the chapter's
 * ListChapterContent is present, the chapter is marked complete and its reward is granted. The
 * chapter named by ChapterUnlock also gets an empty entry, which makes ContainsStory true for it.
 * Difficulty experience accumulates through AddChapterDifficultExp and either moves to the next
 * SearchLevelDataModule level or is pinned at the last level's LevelUpExp.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

[SaveController("StoryController")]
public class StoryController : ControllerBase
{
    public ChaptersDataItem[] listChapterData;
    protected ChaptersDataModule _chaptersDataModule;
    
    [JsonProperty] protected Dictionary<int, List<int>> dicStory = new Dictionary<int, List<int>>();
    [JsonProperty] protected List<int> listComplateStory = new List<int>(); //完成的故事
    [JsonProperty] protected Dictionary<int, GameType> dicGameType = new Dictionary<int, GameType>();
    
    //难度;完成度
    [JsonProperty] protected Dictionary<int, int> dicChapterDifficultLevel = new Dictionary<int, int>();
    [JsonProperty] protected Dictionary<int, int> dicChapterDifficultExp = new Dictionary<int, int>();
    
    public StoryController()
    {
        // A fresh instance always has an entry for chapter 1.
        DicStory[1] = new List<int>();
        _chaptersDataModule = DataModuleManger.GetDataModule<ChaptersDataModule>();
        listChapterData = _chaptersDataModule.GetDataAll();
    }

    public void OpenInfoTip(ChaptersDataItem dataItem, Vector3 mPos)
    {
        SingleBase<UIManager>.getInstance.GetView<UIMainStoryView>().OpenInfoTip(dataItem, mPos);
    }

    public Dictionary<int, List<int>> DicStory => dicStory;

    public List<int> GetChapterGame(int chapterId)
    {
        // For an unknown chapter this returns a new list that is not stored, so adding to it does
        // not change saved progress.
        if (!dicStory.TryGetValue(chapterId, out var item))
        {
            item = new List<int>();
        }

        return item;
    }
    
    public bool ContainsStory(int chapterId)
    {
        return dicStory.ContainsKey(chapterId);
    }

    /// <summary>
    /// Runs the same completion check as ComplateChapterGame, but without raising events, awaiting
    /// or opening the end view. Repeated game IDs are ignored, and listComplateStory keeps the
    /// reward to the first completion.
    /// </summary>
    public void SaveComplateChapterGameData(int chapterId, int chapterGameId)
    {
        if (!dicStory.TryGetValue(chapterId, out var item))
        {
            item = new List<int>();
            dicStory[chapterId] = item;
        }

        if (!item.Contains(chapterGameId))
        {
            item.Add(chapterGameId);
            var isComplate = true;
            var chapter = _chaptersDataModule.GetData(chapterId);
            foreach (var gameId in chapter.ListChapterContent)
            {
                if (!item.Contains(gameId))
                {
                    isComplate = false;
                    break;
                }
            }

            if (isComplate && !listComplateStory.Contains(chapterId))
            {
                listComplateStory.Add(chapterId);

                //发放奖励
                SingletonMono<GameManager>.Instance.PlayerInfo.AddResList(chapter.dicReward);

                var nextChapterId = chapter.DataTemp.ChapterUnlock;
                if (!dicStory.ContainsKey(nextChapterId))
                {
                    // The empty entry for the next chapter is added only if absent, so existing
                    // progress there is kept.
                    DicStory[nextChapterId] = new List<int>();
                }
            }
        }
    }
    
    public event Action<int, int> ActionOnCompateChapterGame; //章节，气泡
    public async Task ComplateChapterGame(int chapterId, int chapterGameId)
    {
        if (!dicStory.TryGetValue(chapterId, out var item))
        {
            item = new List<int>();
            dicStory[chapterId] = item;
        }

        if (!item.Contains(chapterGameId))
        {
            item.Add(chapterGameId);
            // Listener exceptions are logged and swallowed, so the completion check still runs.
            try
            {
                ActionOnCompateChapterGame?.Invoke(chapterId, chapterGameId);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            var isComplate = true;
            var chapter = _chaptersDataModule.GetData(chapterId);
            foreach (var gameId in chapter.ListChapterContent)
            {
                if (!item.Contains(gameId))
                {
                    isComplate = false;
                    break;
                }
            }

            if (isComplate)
            {
                // Runs each time the list becomes full, for example after ResetChapterGame and a
                // replay. ComplateStory grants the reward only the first time.
                await ComplateStory(chapterId);
                //发放奖励
            }
        }
    }

    /// <summary>
    /// Clears done games but keeps listComplateStory, so a replayed chapter opens the end view as a
    /// repeat and gives no reward.
    /// </summary>
    public void ResetChapterGame(int chapterId)
    {
        if (dicStory.TryGetValue(chapterId, out var item))
        {
            item.Clear();
        }
    }

    /// <summary>
    /// Returns the first game in ListChapterContent order that is not done, or -1 when all are
    /// done. It also stores an empty entry for an unseen chapter, which makes ContainsStory true
    /// for it.
    /// </summary>
    public int GetNextChapterGame(int chapterId)
    {
        int gameId = -1;
        if (!dicStory.TryGetValue(chapterId, out var item))
        {
            item = new List<int>();
            dicStory[chapterId] = item;
        }

        var chapter = _chaptersDataModule.GetData(chapterId);
        foreach (var gameid in chapter.ListChapterContent)
        {
            if (!item.Contains(gameid))
            {
                gameId = gameid;
                break;
            }
        }
        
        return gameId;
    }

    /// <summary>
    /// 是否完成了这个故事
    /// </summary>
    /// <param name="mId">Chapters表的 ID</param>
    /// <returns></returns>
    public bool IsComplateStory(int mId)
    {
        return listComplateStory.Contains(mId);
    }
    
    public event Action<int> ActionOnComplateStory;
    protected async Task ComplateStory(int mId)
    {
        // Read before the view opens, so RefreshInfo learns whether this completion is a repeat.
        var isComplated = listComplateStory.Contains(mId);
        var view = await SingleBase<UIManager>.getInstance.Open<UIStoryEndView>();
        view.RefreshInfo(isComplated, mId);
        //播放故事集动画等
        if (!isComplated)
        {
            listComplateStory.Add(mId);

            //发放奖励
            var chapter = _chaptersDataModule.GetData(mId);
            SingletonMono<GameManager>.Instance.PlayerInfo.AddResList(chapter.dicReward);

            var nextChapterId = chapter.DataTemp.ChapterUnlock;
            if (!dicStory.ContainsKey(nextChapterId))
            {
                DicStory[nextChapterId] = new List<int>();
            }
            ChangeGameType(mId);
            // Raised after the reward and the next chapter entry are in place.
            ActionOnComplateStory?.Invoke(mId);
        }
    }
    public void ChangeGameType(int chapterId)
    {
        
    }

    public GameType GetGameTyoe(int chapterId)
    {
        // An unknown chapter gets FindLevel written into saved state on first read.
        if (!dicGameType.ContainsKey(chapterId))
        {
            dicGameType[chapterId] = GameType.FindLevel;
        }

        return dicGameType[chapterId];
    }


    /// <summary>
    /// Chapters with no stored level start at level 1.
    /// </summary>
    public int GetChapterDifficultLevel(int chapterId)
    {
        if (dicChapterDifficultLevel.TryGetValue(chapterId, out int level))
            return level;
        return 1;
    }
    
    public int GetChapterDifficultExp(int chapterId)
    {
        if (dicChapterDifficultExp.TryGetValue(chapterId, out var exp))
            return exp;
        return 0;
    }

    /// <summary>
    /// The whole total is compared with the current level's LevelUpExp, and at most one level-up
    /// happens per call. ChapterDifficultLevelUp resets the total to 0, so any excess is dropped.
    /// Example: LevelUpExp 100, stored 90, add 30 gives 120, the level rises and experience becomes
    /// 0.
    /// </summary>
    public void AddChapterDifficultExp(int chapterId, int exp)
    {
        var oldExp = GetChapterDifficultExp(chapterId);
        oldExp += exp;
        dicChapterDifficultExp[chapterId] = oldExp;
        var oldLevel = GetChapterDifficultLevel(chapterId);
        
        var levelData = DataModuleManger.GetDataModule<SearchLevelDataModule>().GetData(chapterId, oldLevel);

        if (oldExp >= levelData.DataTemp.LevelUpExp)
        {
            ChapterDifficultLevelUp(chapterId);
        }
    }
    
    /// <summary>
    /// If a row exists for the next level, the level goes up and experience resets. Otherwise the
    /// level stays and experience is set to exactly that level's LevelUpExp, the value the max
    /// checks test for.
    /// </summary>
    private void ChapterDifficultLevelUp(int chapterId)
    {
        var level = GetChapterDifficultLevel(chapterId);
        level++;
        var levelData = DataModuleManger.GetDataModule<SearchLevelDataModule>().GetData(chapterId, level);
        if (levelData != null)
        {
            dicChapterDifficultLevel[chapterId] = level;
            dicChapterDifficultExp[chapterId] = 0;
        }
        else
        {
            levelData = DataModuleManger.GetDataModule<SearchLevelDataModule>().GetData(chapterId, level - 1);
            dicChapterDifficultExp[chapterId] = levelData.DataTemp.LevelUpExp;
        }
    }

    public bool IsChapterDifficultMaxLevel(int chapterId)
    {
        bool isMax = false;
        var level = GetChapterDifficultLevel(chapterId);
        var levelData = DataModuleManger.GetDataModule<SearchLevelDataModule>().GetData(chapterId, level);
        //如果有才说明没满级
        if (DataModuleManger.GetDataModule<SearchLevelDataModule>().GetData(chapterId, levelData.DataTemp.Difficult + 1) == null)
        {
            isMax = levelData.DataTemp.LevelUpExp == GetChapterDifficultExp(chapterId);
        }
        return isMax;
    }
    
    /// <summary>
    /// Fill fraction for the current level. At max it is 1 because experience is pinned at
    /// LevelUpExp. Example: 30 of 120 gives 0.25.
    /// </summary>
    public float ChapterDifficultExpSlider(int chapterId)
    {
        var level = GetChapterDifficultLevel(chapterId);
        var levelData = DataModuleManger.GetDataModule<SearchLevelDataModule>().GetData(chapterId, level);
        return GetChapterDifficultExp(chapterId) / (float)levelData.DataTemp.LevelUpExp;
    }

    /// <summary>
    /// Maps each chapter game ID to the SpecialIcon of its level row, going through
    /// ChapterGameDataModule and then LevelDataModule. Games whose icon is empty are left out.
    /// </summary>
    public Dictionary<int, string> GetChapterSpecialIcon(int chapterId)
    {
        Dictionary<int, string> dicResult = new Dictionary<int, string>();
        var chapter = _chaptersDataModule.GetData(chapterId);
        for (var i = 0; i < chapter.ListChapterContent.Count; i++)
        {
            var unit = DataModuleManger.GetDataModule<ChapterGameDataModule>().GetData(chapter.ListChapterContent[i]);
            var realDataItem = DataModuleManger.GetDataModule<LevelDataModule>().GetData(unit.DataTemp.ChapteLevelID);
            if (!string.IsNullOrEmpty(realDataItem.DataTemp.SpecialIcon))
            {
                dicResult[chapter.ListChapterContent[i]] = realDataItem.DataTemp.SpecialIcon;
            }
        }

        return dicResult;
    }
}
