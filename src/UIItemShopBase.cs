/*
 * Drives one entry in a shop list. RefreshUI stores a shop record and controller, looks up the
 * item, loads the icon and background sprites from two atlases, and sets the price label, currency
 * icon and hot tag. While the entry is active it listens for resource changes, so a coin-priced
 * entry re-checks affordability whenever the coin count changes. A click either plays a video for
 * the position-zero entry or passes a confirmation to the controller, whose callback can hide the
 * entry. RefreshUI must run before any click or resource event, since those read _shopDataItem.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.U2D;
using UnityEngine.UI;

public class UIItemShopBase : UIBase,IPointerDownHandler,IPointerUpHandler
{
    [UIItem("lblName")]
    protected Text lblName;
    [UIItem("picItemIcon")]
    protected Image picItemIcon;
    protected Button btnBuy;
    [UIItem("lblBuy")]
    protected Text lblBuy;
    [UIItem("picBuyIcon")]
    protected Image picBuyIcon;
    [UIItem("GroupHot")]
    protected Transform groupHot;
    [UIItem("lblHotText")]
    protected Text lblHotText;
    protected Image picBackGround;
    [UIItem("GroupLoading")]
    protected Transform groupLoading;

    protected ShopDataItem _shopDataItem;
    protected ItemDataItem _itemDataItem;
    protected ShopController _shopController;
    protected ShopImageItem _shopImage;

    private bool isPurchase;
    private bool canBuy;
    
    /// <summary>
    /// The background image and button are taken from this GameObject itself rather than by UIItem
    /// lookup, and the hot group stays hidden until RefreshUI decides.
    /// </summary>
    protected override void InitView()
    {
        base.InitView();
        picBackGround = transform.GetComponent<Image>();
        btnBuy = transform.GetComponent<Button>();
        GameTool.SetBtnFunc(btnBuy, OnBtnBuyClick);
        groupHot.gameObject.SetActive(false);
    }

    protected override void OnActive()
    {
        base.OnActive();
        // This subscription is removed in OnDisActive, so a hidden entry stops reacting to coin
        // changes.
        EventManager.ActionOnResNumChanged += PlayerInfoOnActionOnResNumChanged;

    }

    protected override void OnDisActive()
    {
        base.OnDisActive();
        EventManager.ActionOnResNumChanged -= PlayerInfoOnActionOnResNumChanged;
    }


    public void RefreshUI()
    {
        RefreshUI(_shopDataItem,_shopController);
    }
    /// <summary>
    /// Only the first refresh shows the loading group and waits before hiding it; later refreshes
    /// update in place.
    /// </summary>
    private bool isFirst=true;
    public virtual async Task RefreshUI(ShopDataItem mShopDataItem, ShopController shopController)
    {
        _shopDataItem = mShopDataItem;
        _shopController = shopController;
        int itemId = 0;
        // Position 0 marks the video slot, whose item is always the gold-chest type whatever
        // ItemId is configured.
        if (mShopDataItem.DataTemp.ItemPosition == 0)
        {
            itemId = (int) EnumItemType.金宝箱;
        }
        else
        {
            itemId = _shopDataItem.DataTemp.ItemId;
        }
        _itemDataItem = DataModuleManger.GetDataModule<ItemDataModule>().GetData(itemId);

        // If the icon is not bound, the method stops here, after storing the data, without
        // touching any label.
        if(picItemIcon==null)
            return;
        if (isFirst)
        {
            groupLoading.gameObject.SetActive(true);
        }
        // A failed atlas load or image lookup is only logged, and the price and hot tag below are
        // still set.
        try
        {
            var atlasShop = await ResourcesManager.GetSpriteAtlas("AtlasShop");
            var atlasGameItem = await ResourcesManager.GetSpriteAtlas("AtlasGameItem");
            _shopImage = DataModuleManger.GetDataModule<ShopDataModule>().GetShopImage(mShopDataItem.DataTemp.ImageGroup);
            picItemIcon.sprite = atlasGameItem.GetSprite(_shopImage.DataTemp.ShopItemIcon);
            picBackGround.sprite = atlasShop.GetSprite(_shopImage.DataTemp.BackGround);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }


        // SDK entries show the price with a dollar prefix, so an ItemSell of 5 becomes "$5", and
        // they never get a currency icon.
        if (_shopDataItem.DataTemp.PurchaseType == (int)EnumPurchaseType.SDK)
        {
            isPurchase = true;
            lblBuy.text = $"${_shopDataItem.DataTemp.ItemSell}";
        }
        else
        {
            SetBuyStatus(GameManager.Instance.PlayerInfo.GetResNum((int)EnumItemType.金币));
        }

        picBuyIcon.gameObject.SetActive(_shopDataItem.DataTemp.PurchaseType != (int)EnumPurchaseType.SDK);
        var isShowHot = !string.IsNullOrEmpty(_shopDataItem.DataTemp.HotText);
        groupHot.gameObject.SetActive(isShowHot);
        if (isShowHot)
        {
            lblHotText.text = _shopDataItem.DataTemp.HotText;
        }

        if (isFirst)
        {
            // The delay is 100 to 499 ms, because the integer Range excludes its upper bound.
            await Task.Delay(UnityEngine.Random.Range(100, 500));
            groupLoading.gameObject.SetActive(false);
            isFirst = false;
        }
    }

    /// <summary>
    /// 资源数量改变
    /// </summary>
    /// <param name="gameItemType"></param>
    /// <param name="num"></param>
    private void PlayerInfoOnActionOnResNumChanged(int gameItemType, int num)
    {
        // Only coin changes matter, and SDK-priced entries ignore them.
        if (gameItemType == (int)EnumItemType.金币 && _shopDataItem.DataTemp.PurchaseType != (int)EnumPurchaseType.SDK)
        {
             SetBuyStatus(num);
        }
    }

    protected void SetBuyStatus(int num)
    {
        lblBuy.text = _shopDataItem.DataTemp.ItemSell.ToString();
        // An equal amount counts as affordable: 100 coins against an ItemSell of 100 sets canBuy
        // to true.
        if (num >= _shopDataItem.DataTemp.ItemSell)
        {
            canBuy = true;
        }
        else
        {
            canBuy = false;
        }
    }

    /// <summary>
    /// 购买按钮点击
    /// </summary>
    private void OnBtnBuyClick()
    {
        if (_shopDataItem.DataTemp.ItemPosition == 0)
        {
            //展示视频
            SDKManager.ShowVideo(ADTrigger.ShopGift,OnVideoCallBack);
        }
        else
        {
            // A coin purchase is shown as coins. Any other value is shown as "$".
            string strPurchaseType = _shopDataItem.DataTemp.PurchaseType == (int)PurchaseType.BuyCoin ? "金币" : "$";
            string tittle = "购买确认";
            string content = $"是否花费{_shopDataItem.DataTemp.ItemSell}{strPurchaseType}购买{_shopDataItem.DataTemp.ItemDes}？";
            string btnOk = "购买";
            
            _shopController.BuyItem(_shopDataItem,_itemDataItem,tittle,content,btnOk, BuyCallBack);
        }
    }

    /// <summary>
    /// 购买回调
    /// </summary>
    /// <param name="sucess"></param>
    private void BuyCallBack(bool sucess)
    {
        if (sucess)
        {
            // A BuyTotal of 0 means no limit. With a BuyTotal of 3, the entry hides once the
            // controller counts three purchases.
            if (_shopDataItem.DataTemp.BuyTotal == 0)
            {
                return;
            }
            if (_shopController.GetBuyCount(_shopDataItem.DataTemp.ID) >= _shopDataItem.DataTemp.BuyTotal)
            {
                transform.gameObject.SetActive(false);
            }
        }
    }
    
    private void OnVideoCallBack()
    {
        // The video reward adds one gold chest, and then the whole shop list is refreshed.
        GameManager.Instance.PlayerInfo.AddRes((int)EnumItemType.金宝箱, 1,true);
        UIManager.getInstance.GetView<UIShopView>().RefreshList();
    }
    

    #region 缩小放大

    public void OnPointerDown(PointerEventData eventData)
    {
        // The entry shrinks to 80% while pressed, and OnPointerUp restores full size.
        transform.localScale = Vector3.one * 0.8f;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        transform.localScale = Vector3.one * 1;
    }
    #endregion
}
