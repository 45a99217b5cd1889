/*
 * Holds the experience and level data from before and after a search reward, for the end screen.
 * IsMax reports whether the current level row is the last difficulty of its chapter and the
 * chapter's stored experience is full.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 寻物奖励结束界面
/// </summary>
public class SearchLevelEndController : ControllerBase
{
    /// <summary>
    /// 升级之前的经验
    /// </summary>
    public int LastExp { get; set; }

    /// <summary>
    /// 是否已经升级
    /// </summary>
    public bool IsLevelUp { get; set; }

    /// <summary>
    /// 当前进度条经验
    /// </summary>
    public int CurExp { get; set; }

    /// <summary>
    /// 升级之前的等级数据
    /// </summary>
    public SearchLevelDataItem LastLevelData { get; set; }

    /// <summary>
    /// 当前等级数据
    /// </summary>
    public SearchLevelDataItem CurLevelData { get; set; }

    /// <summary>
    /// 是否是已经满级
    /// </summary>
    public bool IsMax
    {
        get
        {
            bool isMax = false;
            // Looks up the next difficulty of the same chapter. A null result means no higher
            // level exists.
            SearchLevelDataItem nextDataItem = DataModuleManger.GetDataModule<SearchLevelDataModule>().GetData(
                    CurLevelData.DataTemp.ChapterID, CurLevelData.DataTemp.Difficult + 1);
            //满级了
            if (nextDataItem == null)
            {
                // Max needs an exact match: the chapter experience kept by StoryController must
                // equal this level's LevelUpExp. ChapterDifficultLevelUp pins the experience to
                // that value when no next level exists.
                isMax = CurLevelData.DataTemp.LevelUpExp == SingletonMono<GameManager>.Instance.ControllerManager.GetController<StoryController>()
                    .GetChapterDifficultExp(CurLevelData.DataTemp.ChapterID);
            }
            return isMax;
        }
    }
}
