/*
 * Shows a guide step by finding, under the UI root, an active object named after the step's
 * SystemName and keeping a highlight and a hand pointer on it every frame. RefreshUI resets state
 * and restarts the per-frame search coroutine, which also keeps this view last among its siblings.
 * Pressing next closes the view first. If the target is still shown, it clicks the target's Button
 * or turns on its Toggle, then reports the step complete to GuideController. Skip closes the view
 * and calls OnSkip.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 新手引导界面（UIGuide 步骤）：步骤的 SystemName 是要指引的界面物体名，找到后把高亮框和手指移到它上面。
/// 点击继续时先替玩家点一下被指引的按钮（或打开开关），再完成这一步；非强制引导可以跳过。
/// </summary>
public class UIGuideView : UIBase
{
    [UIItem("btnNext")] private Button btnNext;
    [UIItem("btnSkip")] private Button btnSkip;
    [UIItem("picFocus")] private Image picFocus;
    [UIItem("picHand")] private Image picHand;

    private GuideController _guideController;
    /// <summary>
    /// Cached search result. It is cleared on refresh and close and searched for again whenever it
    /// is null or no longer active in the hierarchy.
    /// </summary>
    private Transform target;
    private Coroutine findCoroutine;

    protected override void InitView()
    {
        base.InitView();
        _guideController = SingletonMono<GameManager>.Instance.ControllerManager.GetController<GuideController>();
        GameTool.SetBtnFunc(btnNext, OnBtnNextClick);
        GameTool.SetBtnFunc(btnSkip, OnBtnSkipClick);
    }

    public void RefreshUI(NewUserGuideListDataItem stepData)
    {
        target = null;
        btnSkip.gameObject.SetActive(_guideController.GetCanSkip());
        picFocus.gameObject.SetActive(false);
        picHand.gameObject.SetActive(false);
        if (findCoroutine != null)
        {
            // The old search is stopped so only one coroutine moves the pointer; its handle is
            // overwritten straight after.
            StopCoroutine(findCoroutine);
        }
        // 引导可能在目标界面打开之前开始，逐帧查找
        findCoroutine = StartCoroutine(YieldFindTarget(stepData.DataTemp.SystemName));
    }

    /// <summary>
    /// 打开期间逐帧：目标没找到或已隐藏就重新查找，高亮框和手指跟随目标，并保持本界面在最上层
    /// （引导可能在目标界面打开之前开始，之后打开的界面也不能盖住引导）
    /// </summary>
    private IEnumerator YieldFindTarget(string targetName)
    {
        while (true)
        {
            if (target == null || !target.gameObject.activeInHierarchy)
            {
                target = FindTarget(targetName);
            }
            bool isFound = target != null;
            picFocus.gameObject.SetActive(isFound);
            picHand.gameObject.SetActive(isFound);
            if (isFound)
            {
                picFocus.transform.position = target.position;
                picHand.transform.position = target.position;
            }
            // The check comes first so SetAsLastSibling is called only when another sibling has
            // taken the top slot.
            if (transform.parent != null && transform.parent.GetChild(transform.parent.childCount - 1) != transform)
            {
                transform.SetAsLastSibling();
            }
            yield return null;
        }
    }

    /// <summary>
    /// 在 UI 根节点下查找显示中的同名物体
    /// </summary>
    private Transform FindTarget(string targetName)
    {
        // A null or empty name skips the search, so the pointer stays hidden for that step.
        if (string.IsNullOrEmpty(targetName))
        {
            return null;
        }
        return FindActiveChild(SingleBase<UIManager>.getInstance.UIRoot, targetName);
    }

    private Transform FindActiveChild(Transform parent, string targetName)
    {
        if (parent == null)
        {
            return null;
        }
        for (int i = 0; i < parent.childCount; i++)
        {
            var child = parent.GetChild(i);
            // Checking activeSelf skips a hidden branch with all its children, and skipping this
            // view keeps the guide from targeting itself. The search is depth-first in child
            // order, so when names repeat the first match wins.
            if (!child.gameObject.activeSelf || child == transform)
            {
                continue;
            }
            if (child.name == targetName)
            {
                return child;
            }
            var result = FindActiveChild(child, targetName);
            if (result != null)
            {
                return result;
            }
        }
        return null;
    }

    private void OnBtnNextClick()
    {
        // The target is taken into a local first because this view's Close override clears the
        // field.
        var guideTarget = target != null && target.gameObject.activeInHierarchy ? target : null;
        // 先关闭，后续步骤会重新打开本界面
        SingleBase<UIManager>.getInstance.Close<UIGuideView>();
        if (guideTarget != null)
        {
            var targetButton = guideTarget.GetComponent<Button>();
            var targetToggle = guideTarget.GetComponent<Toggle>();
            // A Button wins when the object has both; a target with neither is not clicked, but
            // the step still completes.
            if (targetButton != null)
            {
                targetButton.onClick.Invoke();
            }
            else if (targetToggle != null)
            {
                targetToggle.isOn = true;
            }
        }
        _guideController.OnComplateStep();
    }

    private void OnBtnSkipClick()
    {
        SingleBase<UIManager>.getInstance.Close<UIGuideView>();
        _guideController.OnSkip();
    }

    protected override void Close()
    {
        base.Close();
        findCoroutine = null;
        target = null;
    }
}
