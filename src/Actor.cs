/// <summary>
/// 主角类
/// </summary>
public class Actor : IActor
{
    public int ID { get; private set; }

    public Actor(int id)
    {
        ID = id;
    }
}
