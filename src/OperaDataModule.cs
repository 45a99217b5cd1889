/*
 * Builds the dialogue module from every table row and indexes the rows by ID in dicData.
 */
using LocalModels.Bean;

/// <summary>
/// 剧情对话表
/// </summary>
public class OperaDataModule : DataModuleBase<OperaDataModule, Opera_Item, OperaDataItem>
{
    public OperaDataModule() : base(DataModuleManger.localModelManager.GetOpera_ItemModelInstance().GetAllElements())
    {
        // Runs once the base constructor has received the rows.
        foreach (OperaDataItem item in listData)
        {
            // 同一ID只取第一行
            dicData.TryAdd(item.DataTemp.ID, item);
        }
    }
}
