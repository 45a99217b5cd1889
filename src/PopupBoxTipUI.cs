/*
 * Shows a text tip that hides itself 0.75 seconds after the most recent SetText call.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示弹窗
/// </summary>
public class PopupBoxTipUI : PopupBoxUIBase
{
    Text lblText;
    TaskManager.TaskState closeTask;
    protected override void InitView()
    {
        base.InitView();
        lblText = GetChildElement<Text>("lblText");
    }
    /// <summary>
    /// 设置提示文字内容
    /// </summary>
    /// <param name="text"></param>
    public void SetText(string text)
    {
        // 上一条提示关闭后界面已隐藏，再次提示时重新显示
        Show(true);
        lblText.text = text;
        // A new tip stops the pending close, so rapid tips restart the 0.75-second timer instead
        // of being cut short.
        if (closeTask != null && closeTask.IsRuning)
        {
            closeTask.Stop();
        }
        closeTask = TaskManager.CreateTask(Close(), true);
    }

    IEnumerator Close()
    {
        yield return new WaitForSeconds(0.75f);

        UIManager.getInstance.Close<PopupBoxTipUI>();
    }
}
