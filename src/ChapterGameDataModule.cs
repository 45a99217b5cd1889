/*
 * Builds the ChapterGame data module from every row the local model manager holds. It indexes each
 * wrapped row by its ID in dicData.
 */
using LocalModels.Bean;

/// <summary>
/// 章节小节表
/// </summary>
public class ChapterGameDataModule : DataModuleBase<ChapterGameDataModule, ChapterGame_Item, ChapterGameDataItem>
{
    public ChapterGameDataModule() : base(DataModuleManger.localModelManager.GetChapterGame_ItemModelInstance().GetAllElements())
    {
        foreach (ChapterGameDataItem item in listData)
        {
            // 同一ID只取第一行
            dicData.TryAdd(item.DataTemp.ID, item);
        }
    }
}
