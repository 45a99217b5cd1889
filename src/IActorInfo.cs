/// <summary>
/// 角色数据
/// </summary>
public interface IActorInfo
{
    int ID { get; }
}
