/*
 * Builds the Chapters data module from all local rows. It keys each wrapped row by ID in dicData.
 */
using LocalModels.Bean;

/// <summary>
/// 章节表
/// </summary>
public class ChaptersDataModule : DataModuleBase<ChaptersDataModule, Chapters_Item, ChaptersDataItem>
{
    public ChaptersDataModule() : base(DataModuleManger.localModelManager.GetChapters_ItemModelInstance().GetAllElements())
    {
        foreach (ChaptersDataItem item in listData)
        {
            // 同一ID只取第一行
            dicData.TryAdd(item.DataTemp.ID, item);
        }
    }
}
