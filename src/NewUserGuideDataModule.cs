/*
 * Builds the guide module from every row of the guide table; no indexing is done here.
 */
using LocalModels.Bean;

/// <summary>
/// 新手引导表（GuideController 按触发方式分组使用）
/// </summary>
public class NewUserGuideDataModule : DataModuleBase<NewUserGuideDataModule, NewUserGuide_Item, NewUserGuideDataItem>
{
    public NewUserGuideDataModule() : base(DataModuleManger.localModelManager.GetNewUserGuide_ItemModelInstance().GetAllElements())
    {
    }
}
