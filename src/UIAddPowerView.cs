/*
 * A popup that shows the player's power against a fixed cap of five, counts down to the next
 * recovery while below the cap, and offers the shop's power item for purchase. RefreshUI fills the
 * view and stores the item data and callback. OnActive and OnDisActive pair the subscription to
 * resource changes, so the power line redraws whenever the power item changes. RefreshPower owns
 * the one countdown coroutine and stops any previous one before deciding whether to start another.
 * A confirmed purchase closes the view and then runs the stored callback; the close button drops
 * it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 体力补充弹窗：当前体力和恢复倒计时，可以用商店的体力商品购买；购买成功后关闭并回调。
/// </summary>
public class UIAddPowerView : UIBase
{
    [UIItem("lblTitle")] private Text lblTitle;
    [UIItem("picIcon")] private Image picIcon;
    [UIItem("lblName")] private Text lblName;
    [UIItem("lblPowerNum")] private Text lblPowerNum;
    [UIItem("lblPowerTime")] private Text lblPowerTime;
    [UIItem("lblBuyNum")] private Text lblBuyNum;
    [UIItem("lblPrice")] private Text lblPrice;
    [UIItem("btnBuy")] private Button btnBuy;
    [UIItem("btnClose")] private Button btnClose;

    /// <summary>
    /// 体力上限，与主界面一致
    /// </summary>
    private const int MaxPower = 5;

    private ShopController _shopController;
    private PowerAddController _powerAddController;
    private ItemDataItem _itemData;
    /// <summary>
    /// Set by RefreshUI and cleared on close or just before it runs, so one RefreshUI call leads to
    /// at most one invocation.
    /// </summary>
    private Action callBack;
    /// <summary>
    /// Handle of the running countdown, or null when power is full or none has started, so
    /// RefreshPower can stop the old one before starting again.
    /// </summary>
    private Coroutine timeCoroutine;

    protected override void InitView()
    {
        base.InitView();
        _shopController = SingletonMono<GameManager>.Instance.ControllerManager.GetController<ShopController>();
        _powerAddController = SingletonMono<GameManager>.Instance.ControllerManager.GetController<PowerAddController>();
        GameTool.SetBtnFunc(btnBuy, OnBtnBuyClick);
        GameTool.SetBtnFunc(btnClose, OnBtnCloseClick);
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

    /// <summary>
    /// cb 在买到体力后调用
    /// </summary>
    public async void RefreshUI(string title, ItemDataItem itemData, Action cb = null)
    {
        _itemData = itemData;
        callBack = cb;
        lblTitle.text = title;
        lblName.text = itemData.DataTemp.ItemName;
        var shopItem = _shopController.ItemPower;
        // With no power item in the shop the buy button is hidden and the count and price labels
        // are left unchanged.
        btnBuy.gameObject.SetActive(shopItem != null);
        if (shopItem != null)
        {
            lblBuyNum.text = string.Format("x{0}", shopItem.DataTemp.ItemNum);
            lblPrice.text = shopItem.DataTemp.ItemSell.ToString();
        }
        RefreshPower();
        // The atlas is awaited after all text is set, so the icon appears last while the labels
        // are already showing.
        var atlas = await ResourcesManager.GetSpriteAtlas("AtlasGameItem");
        picIcon.sprite = atlas.GetSprite(itemData.DataTemp.ItemIcon);
    }

    private void OnResNumChanged(int itemId, int num)
    {
        if (itemId == ItemEnum.Power)
        {
            RefreshPower();
        }
    }

    /// <summary>
    /// 体力不满时每秒刷新恢复倒计时
    /// </summary>
    private void RefreshPower()
    {
        // Example: power 3 shows "3/5" and starts the ticking countdown; power 5 or more shows the
        // full text and leaves no coroutine running.
        int power = SingletonMono<GameManager>.Instance.PlayerInfo.GetResNum(ItemEnum.Power);
        lblPowerNum.text = string.Format("{0}/{1}", power, MaxPower);
        // Stopped first, so repeated calls from resource events never leave two countdowns writing
        // the same label.
        if (timeCoroutine != null)
        {
            StopCoroutine(timeCoroutine);
            timeCoroutine = null;
        }
        if (power >= MaxPower)
        {
            lblPowerTime.text = "全满";
            return;
        }
        lblPowerTime.text = GameTool.TimeToString(_powerAddController.PowerAddTime);
        timeCoroutine = StartCoroutine(YieldPowerTime());
    }

    private IEnumerator YieldPowerTime()
    {
        while (true)
        {
            // RefreshPower writes the label once immediately, then this loop rewrites it every
            // second; it has no exit and ends only when RefreshPower stops it or the object is
            // closed.
            yield return GameConfig.WaitForSecondsByOne;
            lblPowerTime.text = GameTool.TimeToString(_powerAddController.PowerAddTime);
        }
    }

    private void OnBtnBuyClick()
    {
        var shopItem = _shopController.ItemPower;
        if (shopItem == null)
        {
            return;
        }
        // Only PurchaseType.BuyCoin shows the coin word; every other purchase type is shown with a
        // dollar sign.
        string costType = shopItem.DataTemp.PurchaseType == (int)PurchaseType.BuyCoin ? "金币" : "$";
        string info = string.Format("是否花费{0}{1}购买{2}点{3}？", shopItem.DataTemp.ItemSell, costType, shopItem.DataTemp.ItemNum, _itemData.DataTemp.ItemName);
        _shopController.BuyItem(shopItem, _itemData, "购买" + _itemData.DataTemp.ItemName, info, "购买", isBuy =>
        {
            if (!isBuy)
            {
                return;
            }
            // The callback is copied and the field cleared before closing, so nothing is left
            // stored once the view closes, and the saved callback runs after the close.
            var cb = callBack;
            callBack = null;
            SingleBase<UIManager>.getInstance.Close<UIAddPowerView>();
            cb?.Invoke();
        });
    }

    private void OnBtnCloseClick()
    {
        // Closing without buying drops the callback, so it never runs.
        callBack = null;
        SingleBase<UIManager>.getInstance.Close<UIAddPowerView>();
    }

    protected override void Close()
    {
        base.Close();
        // 关闭时协程已随物体停止
        timeCoroutine = null;
    }
}
