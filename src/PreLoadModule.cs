/*
 * Builds the preload module from every row of its table, with no indexing by ID here.
 */
using LocalModels.Bean;

/// <summary>
/// 启动时预加载的界面（GameManager.PreLoadViews 按行序加载）
/// </summary>
public class PreLoadModule : DataModuleBase<PreLoadModule, PreLoad_LevelInfo, PreLoadDataItem>
{
    public PreLoadModule() : base(DataModuleManger.localModelManager.GetPreLoad_LevelInfoModelInstance().GetAllElements())
    {
    }
}
