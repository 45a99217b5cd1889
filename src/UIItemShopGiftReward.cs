/*
 * One reward row in a gift pack. It looks up the item by its type id, sets the icon from the
 * game-item atlas after that atlas loads, and shows the count as "X" plus the number, for example
 * "X3".
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class UIItemShopGiftReward : UIBase
{
    [UIItem("picRewardIcon")]
    Image picIcon;
    [UIItem("lblNum")]
    Text lblNum;
    ItemDataItem _itemDataItem;

    public async void RefreshItem(int itemType, int num)
    {
        var atlas = await ResourcesManager.GetSpriteAtlas("AtlasGameItem");
        _itemDataItem = DataModuleManger.GetDataModule<ItemDataModule>().GetData(itemType);
        picIcon.sprite = atlas.GetSprite(_itemDataItem.DataTemp.ItemIcon);
        lblNum.text = string.Format("X{0}", num);
    }
}
