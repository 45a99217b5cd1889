/*
 * Drives a vertical list of pooled cells positioned by a fractional centre index. UpdateData loads
 * the cell prefab once, asynchronously, then RefreshCells creates missing cells, fills them and
 * hides the extras. JumpTo, ScrollTo (stepped each frame in Update) and dragging each change
 * currentPosition through ClampPosition, then call RefreshPositions to place every cell. Work that
 * arrives while the list is inactive is marked dirty and redone in OnActive. All cells share one
 * Context.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// 纵向列表：每条数据一个单元格（由 Prefab/UI/Item/ 下的单元格预制体创建，挂在 Content 下）。
    /// 滚动位置以单元格为单位，currentPosition 是位于视口中心的下标；拖拽、JumpTo、ScrollTo 都会把它
    /// 限制在首尾单元格贴住视口边缘的范围内。
    /// </summary>
    public abstract class FancyScrollRect<TItemData, TContext> : UIBase, IPointerDownHandler, IDragHandler
        where TContext : FancyScrollRectContext, new()
    {
        [UIItem("Content")] protected Transform content;

        /// <summary>
        /// 单元格间隔（单元格高度加间距）
        /// </summary>
        public float CellInterval = 200f;

        /// <summary>
        /// 视口高度
        /// </summary>
        public float ViewportSize = 1000f;

        /// <summary>
        /// 单元格预制体名，位于 Prefab/UI/Item/
        /// </summary>
        protected abstract string CellPrefabName { get; }

        protected TContext Context { get; } = new TContext();

        protected IList<TItemData> ItemsSource { get; private set; } = new List<TItemData>();

        /// <summary>
        /// Cells are only ever added. Those beyond the data count stay hidden with Index -1 and are
        /// reused when a later UpdateData brings more items.
        /// </summary>
        protected readonly List<FancyScrollRectCell<TItemData, TContext>> cells = new List<FancyScrollRectCell<TItemData, TContext>>();

        /// <summary>
        /// A fractional index, where 2.5 means the viewport centre is halfway between cells 2 and
        /// 3.
        /// </summary>
        protected float currentPosition;

        /// <summary>
        /// The pending load is kept so that overlapping UpdateData calls await the same task rather
        /// than starting new loads.
        /// </summary>
        private Task<FancyScrollRectCell<TItemData, TContext>> loadCellPrefab;
        private FancyScrollRectCell<TItemData, TContext> cellPrefab;
        /// <summary>
        /// 数据在列表隐藏时到达，显示后再刷新单元格
        /// </summary>
        private bool isDirty;

        private bool isScrolling;
        private float scrollFrom;
        private float scrollTo;
        private float scrollDuration;
        private float scrollElapsed;
        private Action scrollComplete;

        private Vector2 lastPointerPos;

        /// <summary>
        /// 设置列表数据：单元格不够时从预制体创建，多余的隐藏
        /// </summary>
        public async void UpdateData(IList<TItemData> items)
        {
            // A null list becomes empty, so Count and indexing below never see null.
            ItemsSource = items ?? new List<TItemData>();
            if (cellPrefab == null)
            {
                // 多次调用共用同一次加载
                if (loadCellPrefab == null)
                {
                    loadCellPrefab = ResourcesManager.Load<FancyScrollRectCell<TItemData, TContext>>(CellPrefabName, "Prefab/UI/Item/");
                }
                try
                {
                    // While this awaits, a later UpdateData can replace ItemsSource, and
                    // RefreshCells then uses whichever list is current when it runs.
                    cellPrefab = await loadCellPrefab;
                }
                catch (Exception e)
                {
                    // The exception is caught here because an async void method gives the caller
                    // no Task to observe the failure on.
                    Debug.LogException(e);
                }
                if (cellPrefab == null)
                {
                    // Clearing the failed task makes the next UpdateData start a fresh load
                    // instead of awaiting the same failure.
                    loadCellPrefab = null;
                    return;
                }
            }
            RefreshCells();
        }

        /// <summary>
        /// 立即跳到 index，按 alignment 对齐
        /// </summary>
        public void JumpTo(int index, Alignment alignment)
        {
            // 正在进行的滚动被取消，其回调不再执行
            isScrolling = false;
            scrollComplete = null;
            // Only the field is set. Nothing here invokes ActionOnSelectedChanged.
            Context.SelectedIndex = index;
            currentPosition = ClampPosition(AlignedPosition(index, alignment));
            RefreshPositions();
        }

        /// <summary>
        /// 用 duration 秒（游戏时间）滚到 index，结束后调用 onComplete
        /// </summary>
        public void ScrollTo(int index, float duration, Alignment alignment, Action onComplete = null)
        {
            Context.SelectedIndex = index;
            // The scroll starts from the current position, so a ScrollTo issued mid-scroll carries
            // on from where the previous one had reached. The previous onComplete is overwritten
            // and never runs.
            scrollFrom = currentPosition;
            scrollTo = ClampPosition(AlignedPosition(index, alignment));
            scrollDuration = duration;
            scrollElapsed = 0;
            scrollComplete = onComplete;
            isScrolling = true;
            // A zero or negative duration completes at once, which also keeps Update from dividing
            // by that duration.
            if (duration <= 0)
            {
                FinishScroll();
            }
        }

        /// <summary>
        /// 滚动按帧推进，列表隐藏时暂停
        /// </summary>
        private void Update()
        {
            if (!isScrolling)
            {
                return;
            }
            // Time.deltaTime is scaled game time, so with a time scale of 0 the scroll stalls.
            // Update only runs while the component is active.
            scrollElapsed += Time.deltaTime;
            // The clamp holds the last frame's overshoot at 1.
            float t = Mathf.Clamp01(scrollElapsed / scrollDuration);
            // 先快后慢
            float eased = 1 - (1 - t) * (1 - t) * (1 - t);
            // For example, at t = 0.5 eased is 1 - 0.125 = 0.875, so half the time covers 87.5% of
            // the distance.
            currentPosition = Mathf.Lerp(scrollFrom, scrollTo, eased);
            RefreshPositions();
            if (t >= 1)
            {
                FinishScroll();
            }
        }

        private void FinishScroll()
        {
            isScrolling = false;
            // The position snaps exactly to the target, so no Lerp rounding is left behind.
            currentPosition = scrollTo;
            RefreshPositions();
            // The callback is taken and cleared before it is invoked, so an onComplete that starts
            // another ScrollTo keeps its new callback.
            var callBack = scrollComplete;
            scrollComplete = null;
            callBack?.Invoke();
        }

        protected override void OnActive()
        {
            base.OnActive();
            if (isDirty)
            {
                // This runs the refresh that RefreshCells deferred while the list was hidden.
                RefreshCells();
            }
        }

        /// <summary>
        /// 创建缺少的单元格并刷新内容和位置
        /// </summary>
        protected void RefreshCells()
        {
            // 未激活的单元格还没有 Awake，等列表显示时再刷新
            if (!gameObject.activeInHierarchy || cellPrefab == null)
            {
                isDirty = true;
                return;
            }
            isDirty = false;
            // Only missing cells are made. For example, with 3 cells and 5 items, cells 3 and 4
            // are created.
            for (int i = cells.Count; i < ItemsSource.Count; i++)
            {
                var cell = ResourcesManager.Instantiate(cellPrefab, content);
                // Forces unit scale whatever the instantiated copy came out with under content.
                cell.transform.localScale = Vector3.one;
                cell.SetContext(Context);
                cells.Add(cell);
            }
            for (int i = 0; i < cells.Count; i++)
            {
                if (i < ItemsSource.Count)
                {
                    cells[i].Index = i;
                    cells[i].SetVisible(true);
                    cells[i].UpdateContent(ItemsSource[i]);
                }
                else
                {
                    // Index -1 makes RefreshPositions skip the cell, so it stays hidden.
                    cells[i].Index = -1;
                    cells[i].SetVisible(false);
                }
            }
            // The position is re-clamped because a new item count changes the allowed range.
            currentPosition = ClampPosition(currentPosition);
            RefreshPositions();
        }

        /// <summary>
        /// 按当前位置摆放单元格，视口外的隐藏
        /// </summary>
        protected void RefreshPositions()
        {
            for (int i = 0; i < cells.Count; i++)
            {
                var cell = cells[i];
                if (cell.Index < 0)
                {
                    continue;
                }
                // With the defaults (interval 200, viewport 1000), centre 2 and index 0 give 400,
                // and position is 0.5 - 0.4 = 0.1, toward the top.
                float viewportPosition = (currentPosition - cell.Index) * CellInterval;
                float position = 0.5f - viewportPosition / ViewportSize;
                // The cell shows while it is within half a viewport plus half a cell of centre.
                // With centre 2, cell 5 gets -600, which is not below 600, so it is hidden.
                cell.SetVisible(Mathf.Abs(viewportPosition) < (ViewportSize + CellInterval) * 0.5f);
                cell.SetPosition(position, viewportPosition);
            }
        }

        /// <summary>
        /// 中心下标与视口边缘下标之差
        /// </summary>
        private float EdgeOffset => (ViewportSize - CellInterval) / (2f * CellInterval);

        private float AlignedPosition(int index, Alignment alignment)
        {
            switch (alignment)
            {
                case Alignment.Head:
                    // Head puts the centre EdgeOffset cells past the index, so the index lands in
                    // the top slot. Tail does the reverse.
                    return index + EdgeOffset;
                case Alignment.Tail:
                    return index - EdgeOffset;
                default:
                    return index;
            }
        }

        /// <summary>
        /// 首项不离开视口顶端、末项不离开底端；内容不足一屏时贴顶
        /// </summary>
        private float ClampPosition(float position)
        {
            // With the defaults, EdgeOffset is (1000 - 200) / 400 = 2.
            float min = EdgeOffset;
            // With 10 items, the range is 2 to 7. With 3 items, max is 0, below min, so the list
            // rests at 2 with item 0 at the top.
            float max = ItemsSource.Count - 1 - EdgeOffset;
            if (max < min)
            {
                return min;
            }
            return Mathf.Clamp(position, min, max);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            lastPointerPos = eventData.position;
        }

        /// <summary>
        /// 上拖露出后面的单元格；自动滚动时不响应
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            // The delta is in screen pixels. Dividing by CellInterval below means that, with the
            // defaults, a 200-pixel upward drag moves one cell.
            float delta = eventData.position.y - lastPointerPos.y;
            // The last position is updated even during an auto-scroll, so a drag continuing after
            // the scroll ends doesn't jump.
            lastPointerPos = eventData.position;
            if (isScrolling)
            {
                return;
            }
            currentPosition = ClampPosition(currentPosition + delta / CellInterval);
            RefreshPositions();
        }
    }
}
