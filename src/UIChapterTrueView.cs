/*
 * Confirmation dialog for resetting a chapter. SetChapterId must be called first; Yes resets that
 * chapter through StoryController, closes the dialog and then runs the stored callback, while No
 * only closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChapterTrueView : UIBase
{
    private int chapterId;
    [UIItem("btnYes")] private Button btnYes;
    [UIItem("btnNo")] private Button btnNo;
    private System.Action yesEvent;

    protected override void InitView()
    {
        base.InitView();
        GameTool.SetBtnFunc(this.btnYes, this.OnBtnYesClick);
        GameTool.SetBtnFunc(this.btnNo, this.OnBtnNoClick);
    }

    public void SetChapterId(int chapterId, System.Action yesEvent)
    {
        this.chapterId = chapterId;
        this.yesEvent = yesEvent;
    }

    private void OnBtnYesClick()
    {
        GameManager.Instance.ControllerManager.GetController<StoryController>().ResetChapterGame(this.chapterId);
        SingleBase<UIManager>.getInstance.Close<UIChapterTrueView>();
        // The callback runs after the close and may be null.
        this.yesEvent?.Invoke();
    }

    private void OnBtnNoClick()
    {
        SingleBase<UIManager>.getInstance.Close<UIChapterTrueView>();
    }
}
