/*
 * One player slot in the battle header. RefreshPlayer binds an ActorBattleData, sets the name and
 * self marker, clears any mask and shows rank and score, then loads the head sprite
 * asynchronously. RefreshRank can be called again later to copy the latest rank and score.
 * ShowMask runs a once-per-second countdown coroutine that hides the mask overlay when it ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 对战界面顶部的一个玩家位：头像、名字、当前名次和分数；被遮挡道具命中时显示遮罩倒计时。
/// </summary>
public class UIPlayerItem : UIBase
{
    [UIItem("picPlayerHead")] private Image picPlayerHead;
    [UIItem("lblPlayerName")] private Text lblPlayerName;
    [UIItem("lblPlayerRank")] private Text lblPlayerRank;
    [UIItem("lblPlayerScore")] private Text lblPlayerScore;
    [UIItem("picPlayerSelf")] private Image picPlayerSelf;
    [UIItem("GroupPlayerMask")] private Transform groupPlayerMask;
    [UIItem("lblPlayerMaskTime")] private Text lblPlayerMaskTime;

    /// <summary>
    /// 这个位置显示的玩家，未分配时为 null
    /// </summary>
    public ActorBattleData ActorBattleData { get; private set; }

    private Coroutine maskCoroutine;

    protected override void InitView()
    {
        base.InitView();
        groupPlayerMask.gameObject.SetActive(false);
    }

    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }

    public async void RefreshPlayer(ActorBattleData actorBattleData)
    {
        ActorBattleData = actorBattleData;
        lblPlayerName.text = actorBattleData.ActorInfo.Name;
        // The self marker shows only when the actor's ID equals the local player's ID.
        picPlayerSelf.gameObject.SetActive(actorBattleData.ActorInfo.ID == SingletonMono<GameManager>.Instance.PlayerInfo.ID);
        HideMask();
        RefreshRank();
        picPlayerHead.sprite = await ResourcesManager.GetSprite(actorBattleData.ActorInfo.Icon, "PlayerIcon/");
    }

    /// <summary>
    /// 名次和分数随每次找到后的排序刷新
    /// </summary>
    public void RefreshRank()
    {
        if (ActorBattleData == null)
        {
            return;
        }
        lblPlayerRank.text = ActorBattleData.Rank.ToString();
        lblPlayerScore.text = ActorBattleData.ScoreTotal.ToString();
    }

    /// <summary>
    /// 显示 time 秒的遮罩倒计时，再次命中时重新计时
    /// </summary>
    public void ShowMask(int time)
    {
        HideMask();
        // HideMask runs first, so a zero or negative time, or an inactive slot that can't start a
        // coroutine, only clears any mask.
        if (time <= 0 || !gameObject.activeInHierarchy)
        {
            return;
        }
        maskCoroutine = StartCoroutine(YieldMask(time));
    }

    private IEnumerator YieldMask(int time)
    {
        groupPlayerMask.gameObject.SetActive(true);
        // Example: time 3 shows 3, 2, 1 a second apart and hides the mask about three seconds
        // after the call.
        while (time > 0)
        {
            lblPlayerMaskTime.text = time.ToString();
            yield return GameConfig.WaitForSecondsByOne;
            // The label is set before each wait, so 0 is never shown.
            time--;
        }
        maskCoroutine = null;
        groupPlayerMask.gameObject.SetActive(false);
    }

    private void HideMask()
    {
        if (maskCoroutine != null)
        {
            StopCoroutine(maskCoroutine);
            maskCoroutine = null;
        }
        groupPlayerMask.gameObject.SetActive(false);
    }

    protected override void OnDisActive()
    {
        base.OnDisActive();
        // 隐藏时协程随之停止，遮罩一并收起
        maskCoroutine = null;
        if (groupPlayerMask != null)
        {
            groupPlayerMask.gameObject.SetActive(false);
        }
    }
}
