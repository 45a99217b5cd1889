namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// 列表单元格基类：由 FancyScrollRect 创建，UpdateContent 刷新数据，UpdatePosition 摆放位置。
    /// </summary>
    public abstract class FancyScrollRectCell<TItemData, TContext> : UIBase where TContext : class, new()
    {
        /// <summary>
        /// 单元格对应的数据下标
        /// </summary>
        public int Index { get; set; } = -1;

        /// <summary>
        /// 列表共享的上下文
        /// </summary>
        protected TContext Context { get; private set; }

        public virtual void SetContext(TContext context)
        {
            Context = context;
        }

        /// <summary>
        /// 是否在视口内显示
        /// </summary>
        public virtual bool IsVisible => gameObject.activeSelf;

        public virtual void SetVisible(bool visible)
        {
            if (gameObject.activeSelf != visible)
            {
                gameObject.SetActive(visible);
            }
        }

        /// <summary>
        /// 刷新单元格显示的数据
        /// </summary>
        public abstract void UpdateContent(TItemData itemData);

        /// <summary>
        /// position：在视口中的归一化位置（0 顶端，1 底端）；viewportPosition：相对视口中心的坐标
        /// </summary>
        protected abstract void UpdatePosition(float position, float viewportPosition);

        /// <summary>
        /// 列表调用，转给子类的 UpdatePosition
        /// </summary>
        internal void SetPosition(float position, float viewportPosition)
        {
            UpdatePosition(position, viewportPosition);
        }
    }
}
