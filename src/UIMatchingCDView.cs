/*
 * Shows the remaining matching cooldown as text, with a confirm button that closes the view.
 * RefreshView starts a coroutine that updates the text once per second while
 * MatchingManager.MatchingCD is positive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public  class UIMatchingCDView : UIBase
{
    [UIItem("lblPrompt")] private Text lblPrompt;
    [UIItem("btnTrue")] private Button btnTrue;
    
    private TaskManager.TaskState _taskState;
    protected override void InitView()
    {
        base.InitView();
        GameTool.SetBtnFunc(btnTrue, OnBtnTrueClick);
    }
    protected override void Open(params object[] values)
    {
        base.Open(values);
        RefreshView();
    }

    private void RefreshView()
    {
        // If the cooldown is 0 or less on open, nothing is written and the label keeps its earlier
        // text.
        if (GameManager.Instance.MatchingManager.MatchingCD > 0)
        {
            lblPrompt.text = GameTool.TimeToString(GameManager.Instance.MatchingManager.MatchingCD);
            
            // The previous task is stopped first so that repeated opens never run two countdowns.
            if (_taskState != null && _taskState.IsRuning)
            {
                _taskState.Stop();
                _taskState = null;
            }
            _taskState = TaskManager.CreateTask(YieldTime());
        }
    }

    IEnumerator YieldTime()
    {

        while (GameManager.Instance.MatchingManager.MatchingCD > 0)
        {
            yield return GameConfig.WaitForSecondsByOne;
            lblPrompt.text = GameTool.TimeToString(GameManager.Instance.MatchingManager.MatchingCD);
        }
        // Once the cooldown reaches 0, RefreshView runs again. It restarts the countdown only if
        // the cooldown has become positive again; otherwise nothing more happens.
        RefreshView();
    }

    private void OnBtnTrueClick()
    {
        SingleBase<UIManager>.getInstance.Close<UIMatchingCDView>(null);
    }
}
