/// <summary>
/// 数据模块接口：DataModuleManger 按 GetName() 注册和查找
/// </summary>
public interface IDataModuleBase
{
    string GetName();

    /// <summary>
    /// 注册时调用（此时所有表都已载入）
    /// </summary>
    void OnRegister();

    /// <summary>
    /// 被同名模块替换或注销时调用
    /// </summary>
    void OnUnregister();
}
