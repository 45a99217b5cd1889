/// <summary>
/// 普通单例基类：第一次访问 getInstance 时创建实例。
/// </summary>
public class SingleBase<T> where T : class, new()
{
    private static T instance;

    public static T getInstance
    {
        get
        {
            // Created on the first read; every later read returns that same object.
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }
}
