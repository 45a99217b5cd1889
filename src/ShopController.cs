/*
 * Sells shop items for coins or through in-app purchase and counts purchases per shop ID. The
 * constructor loads the shop rows once, keeping the power offer and the coin packs sorted by
 * amount. When gold is short, ShowNoGoldTip asks GetNeedShopItem for a coin pack that covers the
 * gap and passes it to BuyItem. BuyItem refuses while matchmaking is running. An in-app item goes
 * straight to SendReward; any other item gets a yes/no popup whose confirm handler spends coins,
 * grants the item and increments dicBuyCount.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.U2D;

//奖励 商店
[SaveController("ShopController")]
public class ShopController : ControllerBase
{
    protected ShopDataModule _shopDataModule;
    public ShopDataItem[] _shopDataItems;

    //商店特价商品 体力 不同等级数据一样
    protected ShopDataItem itemPower;
    protected ItemDataModule _itemDataModule;

    protected List<ShopDataItem> listGold = new();
    /// <summary>
    /// Shop ID to times bought. A missing key reads as zero through GetBuyCount.
    /// </summary>
    [JsonProperty] protected Dictionary<int, int> dicBuyCount = new();

    public ShopController()
    {
        _itemDataModule = DataModuleManger.GetDataModule<ItemDataModule>();
        _shopDataModule = DataModuleManger.GetDataModule<ShopDataModule>();
        _shopDataItems = _shopDataModule.GetDataAll();
        // If several rows grant power, the last one in table order is kept.
        foreach (ShopDataItem item in _shopDataItems)
        {
            switch (item.DataTemp.ItemId)
            {
                case (int) GameItemType.Power:
                    itemPower = item;
                    break;
                case (int) GameItemType.Coin:
                    listGold.Add(item);
                    break;
            }
        }

        // Sorted ascending by ItemNum so that GetNeedShopItem can take the first pack that is
        // large enough.
        ShopDataItem[] tempItems = listGold.OrderBy(item => item.DataTemp.ItemNum).ToArray();
        listGold.Clear();
        listGold.AddRange(tempItems);
    }

    public ShopDataItem ItemPower => itemPower;

    public async void ShowNoGoldTip(int num)
    {
        // num is the coin shortfall. The chosen pack is the first that covers it, or else the
        // largest pack.
        ShopDataItem currentShopItem = GetNeedShopItem(num);
        ItemDataItem currentItemData = _itemDataModule.GetData(currentShopItem.DataTemp.ItemId);
        string title = "金币数量不足";
        string info = "是否获取更多金币？";
        string btnYesText = "确定";
        BuyItem(currentShopItem, currentItemData, title, info, btnYesText);
    }

    public async void BuyItem(ShopDataItem shopDataItem, ItemDataItem itemDataItem, string title, string info,
        string btnYesText, System.Action<bool> BuyCallBack = null)
    {
        if (SingletonMono<GameManager>.Instance.MatchingManager.IsMatching)
        {
            PopupBoxManager.ShowTip("当前正在匹配中···");
            return;
        }

        // The atlas supplies the item icon shown in the coin popup.
        SpriteAtlas atlas = await ResourcesManager.GetSpriteAtlas("AtlasGameItem");
        //内购
        if (shopDataItem.DataTemp.PurchaseType == (int) PurchaseType.BuyIap)
        {
            System.Action<bool> Buycomplate = (bool complete) =>
            {
                if (complete) //支付完成 会覆盖 免费获取 的情况
                {
                    // SendReward applies the BuyTotal limit and increments the purchase count
                    // itself.
                    SendReward(shopDataItem);
                    BuyCallBack?.Invoke(true);
                }
            };

            // The completion callback runs at once with true, so an in-app row is granted through
            // SendReward without a popup.
            Buycomplate?.Invoke(true);
            return;

        }

        //金币
        PopupBoxManager.Show(new PopupBoxData()
        {
            PopupBoxType = PopupBoxType.YesOrNo,
            title = title,
            info = info,
            num = shopDataItem.DataTemp.ItemNum,
            icon = atlas.GetSprite(itemDataItem.DataTemp.ItemIcon),
            btnYesText = btnYesText,
            btnYesEvent = () =>
            {
                // Gold is read when the player confirms, not when the popup opens.
                int playerGold = SingletonMono<GameManager>.Instance.PlayerInfo.GetResNum((int) GameItemType.Coin);
                if (playerGold >= shopDataItem.DataTemp.ItemSell)
                {
                    // ItemSell is cast to int for both the comparison and the cost.
                    SingletonMono<GameManager>.Instance.PlayerInfo.CostRes((int) GameItemType.Coin, (int) shopDataItem.DataTemp.ItemSell);
                    SingletonMono<GameManager>.Instance.PlayerInfo.AddRes(shopDataItem.DataTemp.ItemId, shopDataItem.DataTemp.ItemNum, true);
                    // Coin purchases increment the count here. BuyTotal is checked only in
                    // SendReward.
                    dicBuyCount[shopDataItem.DataTemp.ID] = GetBuyCount(shopDataItem.DataTemp.ID) + 1;
                    BuyCallBack?.Invoke(true);
                }
                else
                {
                    // Example: price 500 with 320 coins gives a shortfall of 180, and the tip
                    // offers the smallest coin pack holding at least 180.
                    int num = (int) shopDataItem.DataTemp.ItemSell - playerGold;
                    // This starts a new BuyItem for the coin pack. The callback here then reports
                    // false for the original item.
                    ShowNoGoldTip(num);
                    BuyCallBack?.Invoke(false);
                }
            }
        });

    }

    /// <summary>
    /// 发放商品
    /// </summary>
    /// <param name="shopDataItem"></param>
    public void SendReward(ShopDataItem shopDataItem, bool isRestore = false)
    {
        //如果有限购
        if (shopDataItem.DataTemp.BuyTotal > 0)
        {
            // A limited item is granted only while its count is below BuyTotal. At the limit the
            // call grants nothing and leaves the count unchanged.
            if (GetBuyCount(shopDataItem.DataTemp.ID) < shopDataItem.DataTemp.BuyTotal)
            {
                // isRestore inverts the third AddRes argument here, while the unlimited branch
                // always passes true.
                SingletonMono<GameManager>.Instance.PlayerInfo.AddRes(shopDataItem.DataTemp.ItemId, shopDataItem.DataTemp.ItemNum, !isRestore);
                dicBuyCount[shopDataItem.DataTemp.ID] = GetBuyCount(shopDataItem.DataTemp.ID) + 1;
            }
        }
        else
        {

            SingletonMono<GameManager>.Instance.PlayerInfo.AddRes(shopDataItem.DataTemp.ItemId, shopDataItem.DataTemp.ItemNum, true);
            dicBuyCount[shopDataItem.DataTemp.ID] = GetBuyCount(shopDataItem.DataTemp.ID) + 1;
        }
    }


    public void BuyItem(int shopId, System.Action<bool> callBack)
    {
        ShopDataItem shopDataItem = _shopDataModule.GetData(shopId);
        ItemDataItem itemDataItem = _itemDataModule.GetData(shopDataItem.DataTemp.ItemId);
        // Any purchase type other than BuyCoin is labelled with the currency sign.
        string costType = shopDataItem.DataTemp.PurchaseType == (int) PurchaseType.BuyCoin ? "金币" : "￥";
        string title = "购买" + itemDataItem.DataTemp.ItemName;
        string info = string.Format("是否花费{0}{1}购买{2}", shopDataItem.DataTemp.ItemSell, costType, itemDataItem.DataTemp.ItemName);
        string btnYesText = "确定";
        BuyItem(shopDataItem, itemDataItem, title, info, btnYesText, callBack);
    }

    //获取一个可购买的 大于等于所需数量的 商品
    public ShopDataItem GetNeedShopItem(int num)
    {
        ShopDataItem itemResult = null;
        for (int i = 0; i < listGold.Count; i++)
        {
            // Example: packs of 100, 500 and 1000 coins with num 300 give the 500 pack. With num
            // 2000 the last pack, 1000, is taken as the fallback. An empty list returns null.
            if (listGold[i].DataTemp.ItemNum >= num || i == listGold.Count - 1) //大于想要的数量 直接返回
            {
                itemResult = listGold[i];
                break;
            }
        }

        return itemResult;
    }

    public int GetBuyCount(int id)
    {
        int count = 0;
        // On a miss, TryGetValue leaves count at 0.
        dicBuyCount.TryGetValue(id, out count);
        return count;
    }

    //获取 购买 类型 数量 对应的 一个 ShopItem
    public int GetShopItemId(GameItemType gameItemType, int count)
    {
        // Scans rows in table order, not in the sorted listGold order. The first row of the type
        // with enough ItemNum wins.
        ShopDataItem[] shopDataItems = _shopDataModule.GetDataAll();
        int shopItemId = -1;
        int maxShopItemId = -1; //如果没有匹配，就返回最大的数量
        for (int i = 0; i < shopDataItems.Length; i++)
        {
            //先界定类型 再匹配数量
            if (shopDataItems[i].DataTemp.ItemId == (int) gameItemType)
            {
                //已经找过一次了就不会继续找了
                if (shopItemId == -1)
                {
                    //要求能满足自己数量
                    if (shopDataItems[i].DataTemp.ItemNum >= count)
                    {
                        shopItemId = shopDataItems[i].DataTemp.ID;
                    }
                }

                // Updated for every row of the type, so the fallback is the last such row in table
                // order.
                maxShopItemId = shopDataItems[i].DataTemp.ID;
            }
        }

        //没满足最大&最大
        if (shopItemId == -1)
        {
            shopItemId = maxShopItemId;
        }

        // -1 only when no row has that item type.
        return shopItemId;
    }
}
