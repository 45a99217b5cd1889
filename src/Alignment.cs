namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// 滚动到某一项时，该项在视口中的对齐位置
    /// </summary>
    public enum Alignment
    {
        /// <summary>
        /// 视口顶端
        /// </summary>
        Head,
        /// <summary>
        /// 视口中心
        /// </summary>
        Center,
        /// <summary>
        /// 视口底端
        /// </summary>
        Tail,
    }
}
