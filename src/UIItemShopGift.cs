/*
 * A gift-pack shop entry. After the base refresh it shows an original price with its background
 * sprite when that price is above zero, hides the name and hot groups, and fills reward rows from
 * the package data. Reward rows are pooled in listReward: all are hidden first, then reused in
 * order, and new ones are instantiated when there are more rewards than rows.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class UIItemShopGift : UIItemShopBase
{
    [UIItem("GroupOriginalPrice")]
    Transform groupOriginalPrice;
    [UIItem("lblOriginalPrice")]
    Text lblOriginalPrice;
    [UIItem("picOriginalPriceBg")]
    Image picOriginalPriceBg;
    [UIItem("GroupReward")]
    Transform groupReward;
    List<UIItemShopGiftReward> listReward = new List<UIItemShopGiftReward>();
    PackageDataItem _packageDataItem;

    protected override void InitView()
    {
        base.InitView();
        // Hidden until RefreshUI decides, from the original price, whether to show it.
        groupOriginalPrice.gameObject.SetActive(false);
    }
    public async override Task RefreshUI(ShopDataItem mShopDataItem, ShopController shopController)
    {
        await base.RefreshUI(mShopDataItem, shopController);
        if (lblName == null)
        {
            return;
        }
        lblName.text = _shopDataItem.DataTemp.ItemDes??"";
        bool isHaveOriginalPrice = mShopDataItem.DataTemp.OriginalPrice > 0;
        groupOriginalPrice.gameObject.SetActive(isHaveOriginalPrice);
        if (isHaveOriginalPrice)
        {
            lblOriginalPrice.text = string.Format("${0}", mShopDataItem.DataTemp.OriginalPrice);
            var atlas = await ResourcesManager.GetSpriteAtlas("AtlasShop");
            picOriginalPriceBg.sprite = atlas.GetSprite(_shopImage.DataTemp.OriginalPriceBg);
        }
        // The name label is filled above but hidden here, so gift entries show no name.
        lblName.gameObject.SetActive(false);
        groupOriginalPrice.gameObject.SetActive(isHaveOriginalPrice);
        groupHot.gameObject.SetActive(false);
        RefreshReward();
    }
    /// <summary>
    /// async void, so RefreshUI finishes before new rows are loaded. The package is looked up by
    /// the item's ItemSP. With three rows and five rewards, rows 0 to 2 are reused and two are
    /// created; with two rewards, row 2 stays hidden.
    /// </summary>
    async void RefreshReward()
    {
        for (int i = 0; i < listReward.Count; i++)
        {
            listReward[i].gameObject.SetActive(false);
        }
        _packageDataItem = DataModuleManger.GetDataModule<PackageDataModule>().GetData(_itemDataItem.DataTemp.ItemSP);
        int index = 0;
        foreach (var kvp in _packageDataItem.dicReward)
        {
            if (index>= listReward.Count)
            {
                // Each extra row awaits its own prefab load inside the loop, so new rows appear
                // one after another in reward order.
                UIItemShopGiftReward rewardItem = Instantiate(await ResourcesManager.Load<UIItemShopGiftReward>("UIItemShopGiftReward", "Prefab/UI/Item/", ".prefab"));
                rewardItem.transform.SetParent(groupReward);
                rewardItem.transform.InitTrans();
                rewardItem.RefreshItem(kvp.Key, kvp.Value);
                listReward.Add(rewardItem);
            }
            else
            {
                listReward[index].gameObject.SetActive(true);
                listReward[index].RefreshItem(kvp.Key, kvp.Value);
            }
            index += 1;
        }
    }
}
