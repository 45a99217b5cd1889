using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 控制器管理：创建时就把所有 ControllerBase 子类各建一个（GuideController 靠构造函数自己启动，
/// 不会有人按类型来取它），存档的控制器从 PlayerPrefs 恢复。须在数据模块注册之后创建。
/// </summary>
public class ControllerManager
{
    private Dictionary<Type, ControllerBase> dicController = new Dictionary<Type, ControllerBase>();

    /// <summary>
    /// No constructor asks for another controller, so the order is free; it is kept by name so
    /// every start runs the same way.
    /// </summary>
    public ControllerManager()
    {
        var types = typeof(ControllerBase).Assembly.GetTypes()
            .Where(t => t.IsClass && !t.IsAbstract && t.IsSubclassOf(typeof(ControllerBase)))
            .OrderBy(t => t.FullName, StringComparer.Ordinal);

        foreach (var type in types)
        {
            var controller = (ControllerBase)Activator.CreateInstance(type);
            // The base constructor restored the save before the constructor body ran; restoring
            // again puts back what the body reset (StoryController re-creates chapter 1's entry).
            controller.LoadData();
            dicController[type] = controller;
        }
    }

    /// <summary>
    /// 获取控制器（唯一实例）
    /// </summary>
    public T GetController<T>() where T : ControllerBase
    {
        if (dicController.TryGetValue(typeof(T), out ControllerBase controller))
        {
            return (T)controller;
        }

        Debug.LogError("找不到控制器：" + typeof(T).Name);
        return null;
    }

    /// <summary>
    /// 保存所有带 [SaveController] 的控制器
    /// </summary>
    public void SaveAllData()
    {
        foreach (var item in dicController)
        {
            item.Value.SaveData();
        }
    }
}
