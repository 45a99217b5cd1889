/*
 * Shop page with a gold counter and two card groups. The counter is read from the player on Open
 * and then kept current by ActionOnResNumChanged only while the view is active. RefreshList walks
 * the shop rows sorted by ItemPosition. It reuses cards stored by shop ID, creates missing ones
 * through LoadItem, and orders the visible cards within each group. A version counter makes a
 * refresh that is overtaken during a load stop.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 商店页：礼包（含免费宝箱）用 UIItemShopGift 放在 GroupGift，其余商品用 UIItemShop 放在 GroupItem，
/// 各自按 ItemPosition 排序；限购买满的商品不再显示。
/// </summary>
public class UIShopView : UIBase
{
    [UIItem("lblGold")] private Text lblGold;
    [UIItem("GroupGift")] private Transform groupGift;
    [UIItem("GroupItem")] private Transform groupItem;

    private ShopController _shopController;

    /// <summary>
    /// 商店表 ID 到商品卡片
    /// </summary>
    private Dictionary<int, UIItemShopBase> dicItem = new Dictionary<int, UIItemShopBase>();

    /// <summary>
    /// 每次刷新加一，加载预制体期间又刷新时旧的刷新放弃
    /// </summary>
    private int refreshVersion;

    protected override void InitView()
    {
        base.InitView();
        _shopController = SingletonMono<GameManager>.Instance.ControllerManager.GetController<ShopController>();
    }

    protected override void OnActive()
    {
        base.OnActive();
        EventManager.ActionOnResNumChanged += OnResNumChanged;
    }

    protected override void OnDisActive()
    {
        base.OnDisActive();
        EventManager.ActionOnResNumChanged -= OnResNumChanged;
    }

    private void OnResNumChanged(int itemId, int num)
    {
        // Only gold changes update the label; changes to other resources are ignored.
        if (itemId == ItemEnum.Gold)
        {
            lblGold.text = num.ToString();
        }
    }

    protected override void Open(params object[] values)
    {
        base.Open(values);
        // The event fires only on changes, so the starting value is read here.
        lblGold.text = SingletonMono<GameManager>.Instance.PlayerInfo.GetResNum(ItemEnum.Gold).ToString();
        RefreshList();
    }

    /// <summary>
    /// 按商店表重建列表：已有卡片复用并刷新，缺少的从预制体创建
    /// </summary>
    public async void RefreshList()
    {
        int version = ++refreshVersion;
        var itemDataModule = DataModuleManger.GetDataModule<ItemDataModule>();
        // OrderBy is stable, so rows with equal ItemPosition keep the controller's order. ToArray
        // takes a snapshot before any await.
        var rows = _shopController._shopDataItems.OrderBy(o => o.DataTemp.ItemPosition).ToArray();
        int giftIndex = 0;
        int itemIndex = 0;
        foreach (var row in rows)
        {
            // 免费宝箱（ItemPosition 0）显示金宝箱，其余显示表里的物品
            int itemId = row.DataTemp.ItemPosition == 0 ? (int)EnumItemType.金宝箱 : row.DataTemp.ItemId;
            var itemData = itemDataModule.GetData(itemId);
            // An item that is missing from the item table is treated as a non-gift and goes to
            // GroupItem.
            bool isGift = itemData != null && itemData.DataTemp.ItemType == (int)ItemType.Package;

            // A card is created once per shop ID and then kept. Its group is fixed by isGift at
            // creation.
            if (!dicItem.TryGetValue(row.DataTemp.ID, out UIItemShopBase item))
            {
                item = isGift ? await LoadItem<UIItemShopGift>("UIItemShopGift", groupGift)
                    : await LoadItem<UIItemShop>("UIItemShop", groupItem);
                // The new card was never stored in dicItem, so it is destroyed here; the newer
                // refresh builds its own.
                if (version != refreshVersion)
                {
                    if (item != null)
                    {
                        Destroy(item.gameObject);
                    }
                    return;
                }
                // A failed load skips the row. Since nothing is stored, the next refresh tries
                // again.
                if (item == null)
                {
                    continue;
                }
                dicItem[row.DataTemp.ID] = item;
            }

            // 限购（BuyTotal 大于 0）买满后隐藏
            bool soldOut = row.DataTemp.BuyTotal > 0 && _shopController.GetBuyCount(row.DataTemp.ID) >= row.DataTemp.BuyTotal;
            item.gameObject.SetActive(!soldOut);
            if (soldOut)
            {
                continue;
            }
            // Hidden cards do not use up an index, so visible cards pack from 0. For example,
            // visible gifts at positions 0 and 2 get sibling indexes 0 and 1.
            item.transform.SetSiblingIndex(isGift ? giftIndex++ : itemIndex++);
            _ = item.RefreshUI(row, _shopController);
        }
    }

    private async Task<T> LoadItem<T>(string prefabName, Transform parent) where T : UIItemShopBase
    {
        // Returns null when the prefab fails to load. Otherwise it returns a new instance under
        // parent, reset with InitTrans.
        var prefab = await ResourcesManager.Load<T>(prefabName, "Prefab/UI/Item/");
        if (prefab == null)
        {
            return null;
        }
        var item = ResourcesManager.Instantiate(prefab, parent);
        item.transform.InitTrans();
        return item;
    }
}
