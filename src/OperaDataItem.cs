using LocalModels.Bean;

/// <summary>
/// 一句剧情对话
/// </summary>
public class OperaDataItem : DataItemBase<Opera_Item>
{
    /// <summary>
    /// 旁白不显示人物，对话显示人物立绘
    /// </summary>
    public OperaType operaType;

    public OperaDataItem(Opera_Item t) : base(t)
    {
        operaType = (OperaType)t.OperaType;
    }
}
