/*
 * Shows the loading screen before a chapter game. Open labels it from the passed game type and
 * chapter, then YieldClose waits a random 800 to 1999 ms and hands off to OperaController. In
 * search mode this view closes itself after starting the search game; in story mode it only calls
 * YieldShowOperaFront here.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIOpearLoadingView : UIBase
{

    [UIItem("lblChapterName")] private Text lblChapterName;
    [UIItem("lblChapterGameName")] private Text lblChapterGameName;
    GameType GameType;
    private int chapterId;
    protected override void Open(params object[] values)
    {
        base.Open(values);
        // Expects values[0] as GameType and values[1] as ChaptersDataItem; Story mode also needs
        // values[2] as the chapter game id.
        GameType = (GameType) values[0];
        ChaptersDataItem chapter =(ChaptersDataItem)values[1];
        // Kept for YieldClose, which passes it to the search game.
        chapterId = chapter.DataTemp.ID;
        if (GameType == GameType.Story)
        {
            var chapterGameId = (int) values[2];
            lblChapterName.text =chapter.DataTemp.ChapterName;
            // The chapter game index is zero-based and shown plus one, so index 0 displays as 1.
            lblChapterGameName.text = $"第{chapter.GetChapterGameIndex(chapterGameId) + 1}节";
        }
        else if (GameType == GameType.SearchLevel)
        {
            lblChapterName.text =chapter.DataTemp.ChapterName;
            lblChapterGameName.text = "寻物模式";
        }
        // Not awaited: Open returns while the delay runs. For any game type other than Story or
        // SearchLevel, no label is set and nothing happens after the delay.
        YieldClose();
    }

    async void YieldClose()
    {
        await System.Threading.Tasks.Task.Delay(UnityEngine.Random.Range(800, 2000));
        if (GameType == GameType.Story)
        {
            GameManager.Instance.ControllerManager.GetController<OperaController>().YieldShowOperaFront();
        }
        else if (GameType == GameType.SearchLevel)
        {
            GameManager.Instance.ControllerManager.GetController<OperaController>().YieldStattSearchGame(chapterId);
            SingleBase<UIManager>.getInstance.Close<UIOpearLoadingView>(null);
        }
    }
}
