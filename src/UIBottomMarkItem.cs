/*
 * A bottom-bar marker slot for one group index in the find game. It listens to find and
 * item-change events only while active. RefreshItem resets it to the plain background. A find by
 * the local player in this slot's group swaps the background for a check mark, unless the group's
 * mark item is special; RefreshSpecialItem shows the special icon instead. A change of the current
 * find item hides both the check mark and the icon.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;


public class UIBottomMarkItem : UIBase
{
    [UIItem("picFindFlag")] private Image picFindFlag;
    [UIItem("picIcon")] private Image picIcon;
    [UIItem("picBg2")] private Image picBg2;

    public int Index { get; private set; }

    protected override void InitView()
    {
        base.InitView();
    }

    protected override void OnActive()
    {
        base.OnActive();
        // Subscriptions pair with the removals in OnDisActive, so a hidden slot stops reacting.
        EventManager.ActionOnCurLevelItemChange += ActionOnCurFindItemChange;
        EventManager.ActionOnActorFind += ActionOnActorFind;
    }

    protected override void OnDisActive()
    {
        base.OnDisActive();
        EventManager.ActionOnCurLevelItemChange -= ActionOnCurFindItemChange;
        EventManager.ActionOnActorFind -= ActionOnActorFind;
    }
    

    /// <summary>
    /// 刷新属性 标记
    /// </summary>
    /// <param name="index"></param>
    public void RefreshItem(int index)
    {
        Index = index;
        picFindFlag.gameObject.SetActive(false);
        picIcon.gameObject.SetActive(false);
        picBg2.gameObject.SetActive(true);
    }

    private async void ActionOnActorFind(int actorInfoId, int levelId, int groupIndex)
    {
        // Looks up the found group's mark item. Only the slot whose Index matches its GroupIndex
        // reacts, and only for finds by the local player.
        UIFindMarkItem markItem = SingletonMono<GameManager>.Instance.RoomManager.BattleManager.LevelManager.CurLevelItem.GetFindMarkItem(groupIndex, true);
        //特殊道具 这里不显示勾 显示道具
        if (markItem.IsSpecial)
            return;
        if (actorInfoId == SingletonMono<GameManager>.Instance.PlayerInfo.ID && markItem.GroupIndex == Index)
        {
            picBg2.gameObject.SetActive(false);
            picFindFlag.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 设置为特殊物品
    /// </summary>
    public async void RefreshSpecialItem()
    {
        // The icon is switched on before the atlas loads, and the sprite is set once the await
        // finishes.
        UIFindMarkItem markItem = SingletonMono<GameManager>.Instance.RoomManager.BattleManager.LevelManager.CurLevelItem.GetFindMarkItem(Index, true);
        picBg2.gameObject.SetActive(false);
        picIcon.gameObject.SetActive(true);
        SpriteAtlas atlas = await ResourcesManager.GetSpriteAtlas("AtlasPublic");
        picIcon.sprite = atlas.GetSprite(markItem.SpecialIcon);
    }

    /// <summary>
    /// 寻物游戏 隐藏标记
    /// </summary>
    /// <param name="findItemId"></param>
    private void ActionOnCurFindItemChange(int findItemId)
    {
        // picBg2 is not restored here; RefreshItem does that.
        picFindFlag.gameObject.SetActive(false);
        picIcon.gameObject.SetActive(false);
    }
}
