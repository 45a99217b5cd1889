/*
 * Main-screen story page built on FancyScrollRect, with one UIItemMainStory cell for each chapter
 * in StoryController's list. Each Open hides the info tip, reloads the chapter data and centers
 * the list on the chapter chosen by GetCurChapterIndex. OpenInfoTip shows a floating panel at a
 * given world position with the name, progress, the chapter it unlocks and its rewards. The close
 * button or closing the page hides it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// 主界面剧情页：所有章节卡片（UIItemMainStory）的纵向列表，以及章节信息提示。
/// </summary>
public class UIMainStoryView : FancyScrollRect<ChaptersDataItem, FancyScrollRectContext>
{
    [UIItem("GroupInfoTip")] private Transform groupInfoTip;
    [UIItem("btnCloseInfoTip")] private Button btnCloseInfoTip;
    [UIItem("lblInfoTipName")] private Text lblInfoTipName;
    [UIItem("lblInfoTipProgress")] private Text lblInfoTipProgress;
    [UIItem("lblInfoTipUnlock")] private Text lblInfoTipUnlock;
    [UIItem("GroupInfoTipReward")] private Transform groupInfoTipReward;

    private StoryController _storyController;
    private UIRewardList tipRewardList;

    protected override string CellPrefabName => "UIItemMainStory";

    protected override void InitView()
    {
        base.InitView();
        _storyController = SingletonMono<GameManager>.Instance.ControllerManager.GetController<StoryController>();
        tipRewardList = new UIRewardList(groupInfoTipReward);
        GameTool.SetBtnFunc(btnCloseInfoTip, CloseInfoTip);
        CloseInfoTip();
    }

    protected override void Open(params object[] values)
    {
        base.Open(values);
        CloseInfoTip();
        // 每次打开都重新刷新，进度和解锁状态可能已变化
        UpdateData(_storyController.listChapterData);
        // Data is reloaded before JumpTo so the index refers to the fresh list.
        JumpTo(GetCurChapterIndex(), Alignment.Center);
    }

    /// <summary>
    /// 第一个已解锁未完成的章节；都完成了则是最后一个已解锁的章节
    /// </summary>
    private int GetCurChapterIndex()
    {
        var list = _storyController.listChapterData;
        // Starts at 0, so an empty list or one with no unlocked chapter centers on index 0.
        int lastUnlock = 0;
        for (int i = 0; i < list.Length; i++)
        {
            int chapterId = list[i].DataTemp.ID;
            // Example: if chapters 0 and 1 are complete and 2 is unlocked but not complete, this
            // returns 2; if 2 is still locked, it returns 1.
            if (!_storyController.ContainsStory(chapterId))
            {
                continue;
            }
            if (!_storyController.IsComplateStory(chapterId))
            {
                return i;
            }
            lastUnlock = i;
        }
        return lastUnlock;
    }

    /// <summary>
    /// 在 mPos（世界坐标，章节卡片的信息按钮处）显示章节名、进度、完成奖励和解锁的下一章
    /// </summary>
    public void OpenInfoTip(ChaptersDataItem dataItem, Vector3 mPos)
    {
        groupInfoTip.gameObject.SetActive(true);
        // The close button is shown with the tip and hidden with it in CloseInfoTip.
        btnCloseInfoTip.gameObject.SetActive(true);
        groupInfoTip.position = mPos;
        int chapterId = dataItem.DataTemp.ID;
        lblInfoTipName.text = dataItem.DataTemp.ChapterName;
        if (_storyController.IsComplateStory(chapterId))
        {
            lblInfoTipProgress.text = "已完成";
        }
        else
        {
            // Progress compares the count StoryController returns for the chapter with the
            // chapter's content count, for example 2/5.
            lblInfoTipProgress.text = string.Format("进度：{0}/{1}", _storyController.GetChapterGame(chapterId).Count, dataItem.ListChapterContent.Count);
        }
        // ChapterUnlock is looked up as a chapter ID; with no matching chapter the unlock line is
        // hidden.
        var nextChapter = DataModuleManger.GetDataModule<ChaptersDataModule>().GetData(dataItem.DataTemp.ChapterUnlock);
        lblInfoTipUnlock.gameObject.SetActive(nextChapter != null);
        if (nextChapter != null)
        {
            lblInfoTipUnlock.text = string.Format("完成后解锁：{0}", nextChapter.DataTemp.ChapterName);
        }
        // The reward refresh task is discarded, so the tip shows before its rewards finish
        // loading.
        _ = tipRewardList.Refresh(dataItem.dicReward);
    }

    private void CloseInfoTip()
    {
        groupInfoTip.gameObject.SetActive(false);
        btnCloseInfoTip.gameObject.SetActive(false);
    }

    protected override void Close()
    {
        base.Close();
        CloseInfoTip();
    }
}
