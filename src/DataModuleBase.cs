/*
 * A generic base for a data table. The constructor wraps each template record in a TItem built by
 * reflection, and callers then read items by id or as one array. TModule is constrained to the
 * deriving module type itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// 数据模块 抽象类
/// </summary>
/// <typeparam name="TModule"></typeparam>
/// <typeparam name="TTemp"></typeparam>
/// <typeparam name="TItem"></typeparam>
public abstract class DataModuleBase<TModule,TTemp, TItem> : IDataModuleBase
    where TModule : DataModuleBase<TModule, TTemp, TItem>
    where TItem : DataItemBase<TTemp>
{
    protected List<TItem> listData = new List<TItem>();
    protected Dictionary<int, TItem> dicData = new Dictionary<int, TItem>();

    public DataModuleBase(IList<TTemp> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            // Activator.CreateInstance looks for a TItem constructor that takes one TTemp
            // argument, so each TItem type needs a public one.
            listData.Add(Activator.CreateInstance(typeof(TItem), list[i]) as TItem);
        }
    }

    
    /// <summary>
    /// 获得数据，通过id查找
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public virtual TItem GetData(int id)
    {
        TItem item;
        // Lookup uses dicData only, and an unknown id returns null instead of throwing.
        if (dicData.TryGetValue(id, out item))
        {
            return item;
        }
        return null;
    }
    
    /// <summary>
    /// 获取所有数据
    /// </summary>
    /// <returns></returns>
    public TItem[] GetDataAll()
    {
        // ToArray returns a copy, so callers can't add to or remove from listData through it.
        return listData.ToArray();
    }
    /// <summary>
    /// 获取 模块名字
    /// </summary>
    /// <returns></returns>
    public virtual string GetName()
    {
        // Gives the runtime type name of the derived module, not the name of this base class.
        return GetType().ToString();
    }

    public virtual void OnRegister()
    {
    }

    public virtual void OnUnregister()
    {
    }

}
