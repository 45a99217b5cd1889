/// <summary>
/// 寻物元素的难度级别（寻物关卡表按级别分配元素数量）
/// </summary>
public enum SearchGrade
{
    Easy = 1,
    Normal = 2,
    Hard = 3,
}
