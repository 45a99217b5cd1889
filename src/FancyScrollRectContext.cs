using System;

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// 列表与其所有单元格共享的上下文
    /// </summary>
    public class FancyScrollRectContext
    {
        /// <summary>
        /// 当前选中的下标，-1 表示未选中
        /// </summary>
        public int SelectedIndex = -1;

        /// <summary>
        /// 单元格选中变化时的回调，由列表设置、单元格调用
        /// </summary>
        public Action<int> ActionOnSelectedChanged;
    }
}
