/*
 * A plain shop entry. After the base refresh it labels the item as its description, "X" and its
 * count, so "Gems" with 100 gives "GemsX100".
 */
using System.Threading.Tasks;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class UIItemShop : UIItemShopBase
{

    protected override void InitView()
    {
        base.InitView();
    }

    public async override Task RefreshUI(ShopDataItem mShopDataItem, ShopController shopController)
    {
        await base.RefreshUI(mShopDataItem, shopController);
        if (lblName == null)
            return;
        lblName.text = string.Format("{0}X{1}", _shopDataItem.DataTemp.ItemDes, _shopDataItem.DataTemp.ItemNum);
    }
}
