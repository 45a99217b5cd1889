/*
 * End-of-chapter screen filled by RefreshInfo from the chapters table. alreadyDone only chooses
 * the label texts; the same reward list is shown in both cases. The OK button closes the view and
 * opens the main view.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 章节完结界面：章节名、完成奖励（首次完成时发放，再次完成只展示）和解锁的下一章。
/// 关闭后回到主界面。
/// </summary>
public class UIStoryEndView : UIBase
{
    [UIItem("lblChapterName")] private Text lblChapterName;
    [UIItem("picChapterIcon")] private Image picChapterIcon;
    [UIItem("lblRewardState")] private Text lblRewardState;
    [UIItem("GroupReward")] private Transform groupReward;
    [UIItem("lblUnlock")] private Text lblUnlock;
    [UIItem("btnOk")] private Button btnOk;

    private UIRewardList rewardList;

    protected override void InitView()
    {
        base.InitView();
        rewardList = new UIRewardList(groupReward);
        GameTool.SetBtnFunc(btnOk, OnBtnOkClick);
    }

    /// <summary>
    /// alreadyDone：章节此前已经完成过，奖励不再发放
    /// </summary>
    public async void RefreshInfo(bool alreadyDone, int chapterId)
    {
        // The sound plays before the lookup, so it plays even when the chapter ID is unknown.
        SingleBase<SoundManager>.getInstance.PlaySound(SoundName.Success);
        var chaptersDataModule = DataModuleManger.GetDataModule<ChaptersDataModule>();
        var chapter = chaptersDataModule.GetData(chapterId);
        // For an unknown chapter, the labels keep whatever they showed before.
        if (chapter == null)
        {
            return;
        }
        lblChapterName.text = chapter.DataTemp.ChapterName;
        lblRewardState.text = alreadyDone ? "已领取过章节奖励" : "章节完成奖励";
        _ = rewardList.Refresh(chapter.dicReward);
        // ChapterUnlock is looked up as a chapter ID. If there is no such row, the unlock label is
        // hidden.
        var nextChapter = chaptersDataModule.GetData(chapter.DataTemp.ChapterUnlock);
        lblUnlock.gameObject.SetActive(nextChapter != null);
        if (nextChapter != null)
        {
            lblUnlock.text = alreadyDone ? string.Format("下一章：{0}", nextChapter.DataTemp.ChapterName)
                : string.Format("解锁新章节：{0}", nextChapter.DataTemp.ChapterName);
        }
        // The icon is set last, after the texts, since it waits on a load.
        picChapterIcon.sprite = await ResourcesManager.GetSprite(chapter.DataTemp.ChapterIcon, "ChapterBackGroud/");
    }

    private void OnBtnOkClick()
    {
        // This view closes before the main view opens.
        SingleBase<UIManager>.getInstance.Close<UIStoryEndView>();
        // 最后一节剧情结束后没有其他界面接手，回到主界面（已打开时也刷新）
        _ = SingleBase<UIManager>.getInstance.Open<UIMainView>();
    }
}
