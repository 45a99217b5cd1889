using UnityEngine;

/// <summary>
/// 场景单例组件：Awake 时登记为 Instance（后醒来的替换先前的），销毁时清掉自己的登记。
/// </summary>
public class SingletonMono<T> : MonoBase where T : SingletonMono<T>
{
    public static T Instance { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        Instance = (T)this;
    }

    protected virtual void OnDestroy()
    {
        // Only the registered instance clears the slot, so a stale object cannot unset a newer one.
        if (ReferenceEquals(Instance, this))
        {
            Instance = null;
        }
    }

    protected virtual void Update()
    {
        // Hook for subclasses.
    }

    protected virtual void OnApplicationQuit()
    {
        // Hook for subclasses.
    }

    protected virtual void OnApplicationPause(bool isPause)
    {
        // Hook for subclasses.
    }
}
