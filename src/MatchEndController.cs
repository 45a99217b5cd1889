/*
 * Handles the end of one multiplayer round. OnRoundEnd opens the round view and decides from the
 * player's rank whether the match is over. StartTimer then counts down on that view, and the close
 * callback shows the win or lose screen or continues with the next round. isMatchEnd and
 * _roundEndView carry the decision and the view between these steps, so StartTimer must run after
 * OnRoundEnd has finished opening the view.
 */
using System;
using System.Collections;
using UnityEngine;

public class MatchEndController : ControllerBase
{
    private UIRoundEndView _roundEndView;
    bool isMatchEnd;
    int timer;
    public async void OnRoundEnd()
    {
        _roundEndView = await SingleBase<UIManager>.getInstance.Open<UIRoundEndView>();

        int selfRank = SingletonMono<GameManager>.Instance.RoomManager.GetSelfRank;
        // With more than two results, only ranks 1 and 2 go on. For example, rank 3 of 4 loses and
        // ends the match, while rank 2 continues with no result set.
        if (SingletonMono<GameManager>.Instance.RoomManager.ListActorResult.Count > 2)
        {  
            if (selfRank > 2)
            {
                SingletonMono<GameManager>.Instance.RoomManager.SetGameResult(GameResult.Lose);
                isMatchEnd = true;
            }
            else
            {
                isMatchEnd = false;
            }
        }
        else
        {
            isMatchEnd = true;
            if (selfRank == 1)
            {
                SingletonMono<GameManager>.Instance.RoomManager.SetGameResult(GameResult.Win);
                // The winner's reward is the sum of all round scores; rounds of 10, 20 and 30 give
                // 60.
                int koinMatch = 0;
                foreach (var item in SingletonMono<GameManager>.Instance.RoomManager.DicRoundScore)
                {
                    koinMatch += item.Value;
                }
                SingletonMono<GameManager>.Instance.PlayerInfo.OnWin(koinMatch);
            }
            else
            {
                SingletonMono<GameManager>.Instance.RoomManager.SetGameResult(GameResult.Lose);
            }
        }
    }
    public void StartTimer()
    {
        timer = 3;
        TaskManager.CreateTask(YieldTimer());
    }
    private IEnumerator YieldTimer()
    {
        // Shows 3, 2, 1 and 0 one second apart, so the view closes about four seconds after
        // StartTimer.
        while (timer >= 0)
        {
            _roundEndView.RefreshTime(timer);
            yield return GameConfig.WaitForSecondsByOne;
            timer--;
        }
        SingleBase<UIManager>.getInstance.Close<UIRoundEndView>(RoundCloseCallBack);
    }

    private void RoundCloseCallBack()
    {
        // If the match ended with a result other than Win or Lose, no screen opens.
        if (isMatchEnd)
        {
            if (SingletonMono<GameManager>.Instance.RoomManager.GameResult == GameResult.Win)
            {
                UICutScenesView.OnShow(CutScene.Curtains, () =>
                {
                    SingleBase<UIManager>.getInstance.Open<UIMatchEndView>();
                }, () =>
                {
                    SingleBase<UIManager>.getInstance.GetView<UIMatchEndView>().OnPlayOpenAnimation();
                }
            );
            }
            else if (SingletonMono<GameManager>.Instance.RoomManager.GameResult == GameResult.Lose)
            {
                SingleBase<UIManager>.getInstance.Open<UIMatchEndViewLose>();
            }
        }
        else
        {
            SingletonMono<GameManager>.Instance.RoomManager.ContinueGame();
        }
    }
}
