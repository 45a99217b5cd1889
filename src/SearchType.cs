/// <summary>
/// 寻物的提示方式（底栏显示图片或文字）
/// </summary>
public enum SearchType
{
    Image,
    Text,
}
