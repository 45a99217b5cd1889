/*
 * Drives the startup progress bar: Loading must run first to reset and show it, then Update
 * advances progress each frame until Close sets it to 1 and hides the view.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 启动加载界面（场景里挂在 GameManager 上）：配置表加载前 Loading() 显示，进度按表的数量
/// （DataModuleManger.DataTotal）估算推进，到 95% 停住，启动完成时 Close() 补满并隐藏。
/// </summary>
public class UILoadingView : UIBase
{
    [UIItem("picProgress")] private Image picProgress;
    [UIItem("lblProgress")] private Text lblProgress;

    /// <summary>
    /// 估算的每张表加载用时（秒）
    /// </summary>
    public float SecondsPerTable = 0.05f;

    private const float MaxWaitProgress = 0.95f;

    private bool isLoading;
    private float progress;

    /// <summary>
    /// 开始显示加载进度
    /// </summary>
    public void Loading()
    {
        isLoading = true;
        progress = 0;
        gameObject.SetActive(true);
        // GameManager 的 Awake 可能先于本界面的 Awake，界面元素在 Update 里才刷新
    }

    private void Update()
    {
        if (!isLoading)
        {
            return;
        }
        // With 40 tables at 0.05 s each, total is 2 s, so progress reaches the 0.95 cap after
        // about 1.9 s; Max counts at least one table when DataTotal is 0 or less.
        float total = Mathf.Max(1, DataModuleManger.DataTotal) * SecondsPerTable;
        progress = Mathf.Min(MaxWaitProgress, progress + Time.deltaTime / total);
        ShowProgress();
    }

    private void ShowProgress()
    {
        picProgress.fillAmount = progress;
        lblProgress.text = string.Format("加载中...{0}%", (int)(progress * 100));
    }

    /// <summary>
    /// 启动完成：进度补满并隐藏
    /// </summary>
    public new void Close()
    {
        isLoading = false;
        progress = 1;
        // Drawing is skipped while the image field is still null, and the view is hidden either
        // way.
        if (picProgress != null)
        {
            ShowProgress();
        }
        Show(false);
    }
}
