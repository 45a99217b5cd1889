using UnityEngine;

/// <summary>
/// 组件基类：把 Unity 的生命周期方法声明为虚方法，子类（UIBase 等）重写并调用 base。
/// The engine calls these by reflection, like Unity; the base versions have nothing of their own
/// to do.
/// </summary>
public class MonoBase : MonoBehaviour
{
    protected virtual void Awake()
    {
        // Hook for subclasses.
    }

    protected virtual void Start()
    {
        // Hook for subclasses.
    }

    protected virtual void OnEnable()
    {
        // Hook for subclasses.
    }

    protected virtual void OnDisable()
    {
        // Hook for subclasses.
    }
}
