using System;

/// <summary>
/// 标记需要存档的控制器：Key 是 PlayerPrefs 里保存该控制器 JSON 的键。
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public class SaveControllerAttribute : Attribute
{
    public string Key { get; private set; }

    public SaveControllerAttribute(string key)
    {
        Key = key;
    }
}
