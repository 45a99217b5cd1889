/*
 * A settings panel that mirrors and edits SoundManager's sound and vibrate flags and offers
 * leaving or resuming the battle. Back records a loss, ends and releases the battle, and opens the
 * main view once this view has closed. Continue unpauses the battle and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISettingView : UIBase
{
    [UIItem("togMusic")] private Toggle togMusic;
    [UIItem("togVibrate")] private Toggle togVibrate;
    [UIItem("btnBack")] private Button btnBack;
    [UIItem("btnContinue")] private Button btnContinue;

    protected override void InitView()
    {
        base.InitView();
        togMusic.onValueChanged.AddListener(OnTogMusicValueChange);
        togVibrate.onValueChanged.AddListener(OnTogVibrateValueChange);
        GameTool.SetBtnFunc(btnBack, OnBtnBackClick);
        GameTool.SetBtnFunc(btnContinue, OnBtnContinueClick);
    }

    protected override void Open(params object[] values)
    {
        base.Open(values);
        // Setting isOn to a different value fires onValueChanged, which writes the same value back
        // to SoundManager.
        togMusic.isOn = SingleBase<SoundManager>.getInstance.IsSound;
        togVibrate.isOn = SingleBase<SoundManager>.getInstance.IsVibrate;
    }

    /// <summary>
    /// 点击返回按钮
    /// </summary>
    private void OnBtnBackClick()
    {
        // The teardown runs in the close callback, after this view has closed.
        SingleBase<UIManager>.getInstance.Close<UISettingView>(() =>
        {
            // Leaving counts as a loss, recorded before the game is ended and the battle released.
            SingletonMono<GameManager>.Instance.RoomManager.SetGameResult(GameResult.Lose);
            SingletonMono<GameManager>.Instance.EndGame(false);
            SingletonMono<GameManager>.Instance.BattleRelease(false, true);
            SingleBase<UIManager>.getInstance.Open<UIMainView>();
        });
    }

    /// <summary>
    /// 点击继续游戏按钮
    /// </summary>
    private void OnBtnContinueClick()
    {
        // Unpauses the battle, then closes the panel.
        SingletonMono<GameManager>.Instance.RoomManager.BattleManager.OnBattlePause(false);
        SingleBase<UIManager>.getInstance.Close<UISettingView>();
    }

    /// <summary>
    /// 音乐开关变化
    /// </summary>
    private void OnTogMusicValueChange(bool isOn)
    {
        SingleBase<SoundManager>.getInstance.IsSound = isOn;
    }

    /// <summary>
    /// 震动开关变化
    /// </summary>
    private void OnTogVibrateValueChange(bool isOn)
    {
        SingleBase<SoundManager>.getInstance.IsVibrate = isOn;
    }
}
