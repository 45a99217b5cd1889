/*
 * Plays screen transitions from one shared view, found under GameManager's cut-scene root or
 * loaded and created there on first use. OnShow gets that view through GetInstance, which reuses a
 * pending or finished load task. Play then queues the request, and one coroutine drains the queue.
 * Each request animates cover from 0 to 1, runs onCovered, holds, animates back to 0, hides the
 * images and runs onFinished. Callback exceptions are logged without stopping the sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 转场（位于 GameManager.CutScenesRoot 下）：盖住画面，调用 onCovered（此时切换界面），再揭开，
/// 调用 onFinished。Curtains 是左右两片幕布合拢再拉开，Black 是黑屏淡入淡出。
/// 转场进行中再请求的转场排队依次播放。
/// </summary>
public class UICutScenesView : UIBase
{
    [UIItem("picBlack")] private Image picBlack;
    [UIItem("picCurtainLeft")] private Image picCurtainLeft;
    [UIItem("picCurtainRight")] private Image picCurtainRight;

    /// <summary>
    /// 盖住用时（秒）
    /// </summary>
    public float CoverTime = 0.5f;
    /// <summary>
    /// 盖住后停留（秒）
    /// </summary>
    public float HoldTime = 0.2f;
    /// <summary>
    /// 揭开用时（秒）
    /// </summary>
    public float UncoverTime = 0.5f;
    /// <summary>
    /// 幕布拉开时的 x（右幕布取相反数），合拢时的 x
    /// </summary>
    public float CurtainOpenX = 1080f;
    public float CurtainCloseX = 270f;

    /// <summary>
    /// Static so every caller shares one view; both Load and InitView set it.
    /// </summary>
    private static UICutScenesView instance;
    /// <summary>
    /// Shared by overlapping OnShow calls, so a request made during loading awaits the same load
    /// instead of creating another view.
    /// </summary>
    private static Task<UICutScenesView> loadTask;

    private class Request
    {
        public CutScene CutScene;
        public Action OnCovered;
        public Action OnFinished;
    }
    private readonly Queue<Request> queue = new Queue<Request>();
    private bool isPlaying;

    /// <summary>
    /// 播放一次转场
    /// </summary>
    public static async void OnShow(CutScene cutScene, Action onCovered, Action onFinished = null)
    {
        UICutScenesView view = null;
        try
        {
            // Load errors are logged and then treated like a missing view.
            view = await GetInstance();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        if (view == null)
        {
            // 没有转场界面也要把流程走完
            onCovered?.Invoke();
            onFinished?.Invoke();
            return;
        }
        view.Play(cutScene, onCovered, onFinished);
    }

    private static Task<UICutScenesView> GetInstance()
    {
        // Unity's overloaded null comparison makes a destroyed view count as missing, so it falls
        // through to a reload.
        if (instance != null)
        {
            return Task.FromResult(instance);
        }
        // 上一次加载的界面已被销毁（重新进入场景）时重新加载
        if (loadTask == null || (loadTask.IsCompleted && (loadTask.IsFaulted || loadTask.Result == null)))
        {
            // A load still in progress is returned as is; only a missing task, a failed one or one
            // whose result was null starts a new load.
            loadTask = Load();
        }
        return loadTask;
    }

    private static async Task<UICutScenesView> Load()
    {
        Transform root = SingletonMono<GameManager>.Instance.CutScenesRoot;
        // Passing true also finds a view left inactive after its last transition, so no second
        // copy is created.
        var view = root.GetComponentInChildren<UICutScenesView>(true);
        if (view == null)
        {
            var prefab = await ResourcesManager.GetView<UICutScenesView>();
            if (prefab == null)
            {
                return null;
            }
            view = ResourcesManager.Instantiate(prefab, root);
            view.transform.InitTrans();
            var rect = view.GetComponent<RectTransform>();
            if (rect != null)
            {
                // With stretched anchors, a zero sizeDelta makes the view exactly fill the root.
                rect.sizeDelta = Vector2.zero;
            }
        }
        instance = view;
        return view;
    }

    protected override void InitView()
    {
        base.InitView();
        // Assigning here makes a view created by any path the shared one, and all images start
        // hidden.
        instance = this;
        HideAll();
    }

    private void Play(CutScene cutScene, Action onCovered, Action onFinished)
    {
        // Every request is queued. Only a request arriving while idle activates the view and
        // starts the coroutine; later ones are taken by the running loop.
        queue.Enqueue(new Request { CutScene = cutScene, OnCovered = onCovered, OnFinished = onFinished });
        if (isPlaying)
        {
            return;
        }
        isPlaying = true;
        gameObject.SetActive(true);
        // Moved to the last sibling so it draws above the other children of its parent.
        transform.SetAsLastSibling();
        StartCoroutine(YieldPlay());
    }

    private IEnumerator YieldPlay()
    {
        while (queue.Count > 0)
        {
            var request = queue.Dequeue();
            // With the default times a request takes about 0.5 s to cover, holds 0.2 s and takes
            // 0.5 s to uncover, so onFinished runs roughly 1.2 s after it starts.
            yield return YieldTransition(request.CutScene, 0, 1, CoverTime);
            SafeInvoke(request.OnCovered);
            yield return new WaitForSeconds(HoldTime);
            yield return YieldTransition(request.CutScene, 1, 0, UncoverTime);
            // Images are hidden before onFinished; the next queued request turns on its own images
            // in SetCover.
            HideAll();
            SafeInvoke(request.OnFinished);
        }
        // Reached only when the queue is empty, so a request queued from onFinished is played by
        // the same loop.
        isPlaying = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// cover 从 from 变到 to（0 完全揭开，1 完全盖住）
    /// </summary>
    private IEnumerator YieldTransition(CutScene cutScene, float from, float to, float duration)
    {
        float time = 0;
        SetCover(cutScene, from);
        // Time advances after each yielded frame, and Clamp01 keeps an overshoot on the last frame
        // from passing "to". The final SetCover lands exactly on it; a zero duration skips the
        // loop and jumps straight there.
        while (time < duration)
        {
            yield return null;
            time += Time.deltaTime;
            SetCover(cutScene, Mathf.Lerp(from, to, Mathf.Clamp01(time / duration)));
        }
        SetCover(cutScene, to);
    }

    private void SetCover(CutScene cutScene, float cover)
    {
        switch (cutScene)
        {
            case CutScene.Curtains:
                picBlack.gameObject.SetActive(false);
                picCurtainLeft.gameObject.SetActive(true);
                picCurtainRight.gameObject.SetActive(true);
                // Example with defaults: cover 0 puts the curtains at ±1080, cover 0.5 at ±675 and
                // cover 1 at ±270.
                float x = Mathf.Lerp(CurtainOpenX, CurtainCloseX, cover);
                picCurtainLeft.transform.localPosition = new Vector3(-x, 0, 0);
                picCurtainRight.transform.localPosition = new Vector3(x, 0, 0);
                break;
            case CutScene.Black:
                picCurtainLeft.gameObject.SetActive(false);
                picCurtainRight.gameObject.SetActive(false);
                picBlack.gameObject.SetActive(true);
                // Cover is used directly as alpha: 0 is transparent and 1 is fully black.
                picBlack.color = new Color(0, 0, 0, cover);
                break;
        }
    }

    protected override void OnDisActive()
    {
        base.OnDisActive();
        // 被外部隐藏时协程已停止，下次请求重新开始播放队列
        isPlaying = false;
    }

    private void HideAll()
    {
        picBlack.gameObject.SetActive(false);
        picCurtainLeft.gameObject.SetActive(false);
        picCurtainRight.gameObject.SetActive(false);
    }

    /// <summary>
    /// 回调出错只记录，转场照常结束
    /// </summary>
    private static void SafeInvoke(Action action)
    {
        try
        {
            action?.Invoke();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }
}
