/*
 * Holds the search-level rows and finds one by chapter and difficulty with a linear scan.
 */
using LocalModels.Bean;

/// <summary>
/// 寻物关卡表：每个章节若干难度，按章节和难度查询
/// </summary>
public class SearchLevelDataModule : DataModuleBase<SearchLevelDataModule, SearchLevel_Item, SearchLevelDataItem>
{
    public SearchLevelDataModule() : base(DataModuleManger.localModelManager.GetSearchLevel_ItemModelInstance().GetAllElements())
    {
    }

    /// <summary>
    /// 章节 chapterId 难度 difficulty 的一行；超过最高难度（或没有该章节）时为 null
    /// </summary>
    public SearchLevelDataItem GetData(int chapterId, int difficulty)
    {
        foreach (SearchLevelDataItem item in listData)
        {
            // The first row in listData order that matches both wins, so a duplicated chapter and
            // difficulty pair returns the earlier row.
            if (item.DataTemp.ChapterID == chapterId && item.DataTemp.Difficult == difficulty)
            {
                return item;
            }
        }
        return null;
    }
}
