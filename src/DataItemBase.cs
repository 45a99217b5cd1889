using UnityEngine;

/// <summary>
/// DataItemBase抽象类
/// </summary>
/// <typeparam name="TTemp"></typeparam>
public abstract class DataItemBase<TTemp>
{
    /// <summary>
    /// 数据模板
    /// </summary>
    public TTemp DataTemp { get; protected set; }

    /// <summary>
    /// Defaults to true for every item.
    /// </summary>
    protected bool isInit = true;

    /// <summary>
    /// 构造方法
    /// </summary>
    /// <param name="t"></param>
    public DataItemBase(TTemp t)
    {
        DataTemp = t;
    }
}
