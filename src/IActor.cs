/// <summary>
/// 角色
/// </summary>
public interface IActor
{
    int ID { get; }
}
