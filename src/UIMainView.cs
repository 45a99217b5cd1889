/*
 * Runs the main screen: a top bar shows gold, power, the player name and icon, and three tab
 * toggles (story, shop, PVP) each open a page view through UIManager and reparent it under that
 * tab's root. InitView wires the toggles, the buttons and the player name and head events once,
 * while OnActive and OnDisActive attach resource-change updates only while the view is active.
 * Open fills the top bar from PlayerInfo and, if Init has already loaded the story page, reopens
 * it and selects its toggle. Opened pages are recorded in dicPages so Close can hide them all.
 * Power below 5 starts a coroutine that refreshes the regen countdown once per second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public  class UIMainView : UIBase
{
    [UIItem("lblGold")] private Text lblGold;
    [UIItem("lblPower")] private Text lblPower;

    [UIItem("togStory")] private Toggle togStory;
    [UIItem("lblStoryS")] private Transform lblStoryS;
    [UIItem("lblStoryN")] private Transform lblStoryN;
    [UIItem("togShop")] private Toggle togShop;
    [UIItem("lblShopS")] private Transform lblShopS;
    [UIItem("lblShopN")] private Transform lblShopN;
    [UIItem("togPVP"),HideInInspector] public Toggle togPVP;
    [UIItem("lblPvpS")] private Transform lblPvpS;
    [UIItem("lblPvpN")] private Transform lblPvpN;
    [UIItem("btnAddGold")] private Button btnAddGold;
    [UIItem("btnAddPower")] private Button btnAddPower;
    [UIItem("lblPowerTime")] private Text lblPowerTime;
    [UIItem("picPlayerIcon")] private Image picPlayerIcon;
    [UIItem("lblPlayerName")] private Text lblPlayerName;
    /// <summary>
    /// Bound to the same "picPlayerIcon" item as the image above, so the player icon itself works
    /// as the button.
    /// </summary>
    [UIItem("picPlayerIcon")] private Button btnPlayer;
    [UIItem("picTopMask")] private Image picTopMask;
    [UIItem("GroupTop")] private Transform GroupTop;
    
    [UIItem("StoryRoot")] private Transform StoryRoot;
    [UIItem("PVPRoot")] private Transform PVPRoot;
    [UIItem("ShopRoot")] private Transform ShopRoot;
    [UIItem("picAddPower")] private Image picAddPower;

    protected ShopController _shopController;
    protected PowerAddController _powerAddController;

    /// <summary>
    /// Keyed by the page GameObject's name, and the first view stored under a name is kept. Only
    /// Close reads it, to hide every page that has been opened.
    /// </summary>
    protected Dictionary<string, UIBase> dicPages = new Dictionary<string, UIBase>();


    /// <summary>
    /// Per-toggle re-entrancy flags: each handler awaits a page open, and setting isOn again during
    /// that await would otherwise run a second open or close on the same page. A change made during
    /// the await is applied once the handler ends.
    /// </summary>
    private bool isPvpChanging;
    private bool isStoryChanging;
    private bool isShopChanging;
    /// <summary>
    /// Listeners are attached once here. The top mask starts hidden. The controllers fetched here
    /// are used later by the power button and the countdown.
    /// </summary>
    protected override void InitView()
    {
        base.InitView();
        togShop.onValueChanged.AddListener(OnTogShopClick);
        togStory.onValueChanged.AddListener(OnTogStoryClick);
        togPVP.onValueChanged.AddListener(OnTogPVPClick);
        picTopMask.gameObject.SetActive(false);
        GameTool.SetBtnFunc(btnAddGold, OnBtnAddGold);
        GameTool.SetBtnFunc(btnAddPower, OnBtnAddPower);
        GameTool.SetBtnFunc(btnPlayer, OnBtnPlayerClick);
        _shopController = GameManager.Instance.ControllerManager.GetController<ShopController>();
        _powerAddController = GameManager.Instance.ControllerManager.GetController<PowerAddController>();
        // Name and head changes stay subscribed for the view's whole lifetime. Resource changes
        // are attached and removed along with the active state instead.
        GameManager.Instance.PlayerInfo.ActionOnNameCHange += PlayerInfoOnActionOnNameCHange;
        GameManager.Instance.PlayerInfo.ActionOnHeadCHange += PlayerInfoOnActionOnHeadCHange;
    }

    private async void PlayerInfoOnActionOnHeadCHange(string icon)
    {
        // The sprite is loaded asynchronously from "PlayerIcon/" with a .png suffix and assigned
        // when the load finishes.
        picPlayerIcon.sprite = await ResourcesManager.GetSprite(icon, "PlayerIcon/", ".png");
    }

    private void PlayerInfoOnActionOnNameCHange(string playerName)
    {
        lblPlayerName.text = playerName;
    }

    private void OnBtnAddPower()
    {
        // At 5 or more power the button does nothing. RefreshPower uses the same cap of 5 to hide
        // the add icon.
        if (GameManager.Instance.PlayerInfo.GetResNum(ItemEnum.Power) >= 5)
        {
            return;
        }
        _powerAddController.ShowAddPowerTip();
    }
    private void OnBtnAddGold()
    {
        // Setting isOn fires OnTogShopClick, so the gold button opens the shop the same way a tap
        // on the tab does.
        togShop.isOn = true;
    }

    private void OnBtnPlayerClick()
    {
        SDKManager.ShowVideo(ADTrigger.ClickMainPlayerHead);
        SingleBase<UIManager>.getInstance.Open<UIPlayerInfo>();
    }

    protected override void OnActive()
    {
        base.OnActive();
        // This handler is removed in OnDisActive, so these labels only follow changes while the
        // view is active. Open rereads the current values to cover any changes missed in the
        // meantime.
        EventManager.ActionOnResNumChanged += PlayerInfoOnActionOnResNumChanged;
    }

    protected override void OnDisActive()
    {
        base.OnDisActive();
        EventManager.ActionOnResNumChanged -= PlayerInfoOnActionOnResNumChanged;
    }

    private void PlayerInfoOnActionOnResNumChanged(int itemId, int num)
    {
        // Only Power and Gold are handled and any other item id is ignored. A power change also
        // reruns RefreshPower to start or stop the countdown.
        switch (itemId)
        {
            case ItemEnum.Power:
                lblPower.text = num.ToString();
                RefreshPower();
                break;
            case ItemEnum.Gold:
                lblGold.text = num.ToString();
                break;
        }
    }

    protected override async void Open(params object[] values)
    {
        base.Open(values);
        lblGold.text = GameManager.Instance.PlayerInfo.GetResNum(ItemEnum.Gold).ToString();
        lblPower.text = GameManager.Instance.PlayerInfo.GetResNum(ItemEnum.Power).ToString();
        lblPlayerName.text = GameManager.Instance.PlayerInfo.Name;
        picPlayerIcon.sprite = await ResourcesManager.GetSprite(GameManager.Instance.PlayerInfo.Icon,"PlayerIcon/",".png");
        RefreshPower();

        // _mainStoryView is set only by Init. Until Init has completed it is null, and no tab gets
        // selected here.
        if (_mainStoryView)
        {
            SingleBase<UIManager>.getInstance.Open<UIMainStoryView>();
            // A Unity Toggle raises onValueChanged only when its value actually changes. So this
            // runs OnTogStoryClick, which reparents and records the page, only if the toggle was
            // off.
            togStory.isOn = true;
        }
    }


    /// <summary>
    /// These entry points set the toggles rather than opening views directly, so the tab handlers
    /// and their labels stay in step.
    /// </summary>
    public void OpenTogglePVP()
    {
        togPVP.isOn = true;
    }
    
    public void OpenToggleShop()
    {
        togShop.isOn = true;
    }
    public void OpenToggleStory()
    {
        togStory.isOn = true;
    }

    /// <summary>
    /// Swaps the selected and unselected labels and shows both the top mask and the top group. On
    /// select it opens the rank view under PVPRoot and records it; on deselect it closes the view.
    /// </summary>
    private async void OnTogPVPClick(bool isSelect)
    {
        if (isPvpChanging)
        {
            return;
        }

        isPvpChanging = true;
        lblPvpN.gameObject.SetActive(!isSelect);
        lblPvpS.gameObject.SetActive(isSelect);
        picTopMask.gameObject.SetActive(true);
        GroupTop.gameObject.SetActive(true);
        if (isSelect)
        {
            SDKManager.LogEvent("UI_PVP_Click");
            SingleBase<SoundManager>.getInstance.PlaySound(SoundName.MainButton);
            UIRankView rankView = await SingleBase<UIManager>.getInstance.Open<UIRankView>();
            rankView.transform.SetParent(PVPRoot);
            if (!dicPages.ContainsKey(rankView.name))
            {
                dicPages[rankView.name] = rankView;
            }
        }
        else
        {
            SingleBase<UIManager>.getInstance.Close<UIRankView>(null);
        }

        isPvpChanging = false;
        // For example, the PVP tab goes on, then off while the open is awaited. The second call
        // returns early because the flag is set. Here isOn is now false, which differs from true,
        // so the handler reruns with false and closes the rank view.
        if (togPVP.isOn != isSelect)
        {
            OnTogPVPClick(togPVP.isOn);
        }
    }
    /// <summary>
    /// Follows the same flow as the PVP handler for the story page, but keeps the top mask hidden.
    /// </summary>
    private async void OnTogStoryClick(bool isSelect)
    {
        if (isStoryChanging)
        {
            return;
        }
        isStoryChanging = true;
        lblStoryN.gameObject.SetActive(!isSelect);
        lblStoryS.gameObject.SetActive(isSelect);
        
        picTopMask.gameObject.SetActive(false);
        GroupTop.gameObject.SetActive(true);

        if (isSelect)
        {
            SDKManager.LogEvent("UI_Story_Click");
            SingleBase<SoundManager>.getInstance.PlaySound(SoundName.MainButton);
            UIMainStoryView mainStory = await SingleBase<UIManager>.getInstance.Open<UIMainStoryView>();
            mainStory.transform.SetParent(StoryRoot);
            if (!dicPages.ContainsKey(mainStory.name))
            {
                dicPages[mainStory.name] = mainStory;
            }
        }
        else
        {
            SingleBase<UIManager>.getInstance.Close<UIMainStoryView>(null);
        }
        isStoryChanging = false;
        if (togStory.isOn != isSelect)
        {
            OnTogStoryClick(togStory.isOn);
        }
    }
    /// <summary>
    /// Follows the same flow for the shop page, but hides both the mask and the whole top group.
    /// </summary>
    private async void OnTogShopClick(bool isSelect)
    {
        if (isShopChanging)
        {
            return;
        }

        isShopChanging = true;
        lblShopN.gameObject.SetActive(!isSelect);
        lblShopS.gameObject.SetActive(isSelect);
        picTopMask.gameObject.SetActive(false);
        GroupTop.gameObject.SetActive(false);
        if (isSelect)
        {
            SDKManager.LogEvent("UI_Shop_Click");
            SingleBase<SoundManager>.getInstance.PlaySound(SoundName.MainButton);
            UIShopView shopView = await SingleBase<UIManager>.getInstance.Open<UIShopView>();
            shopView.transform.SetParent(ShopRoot);
            if (!dicPages.ContainsKey(shopView.name))
            {
                dicPages[shopView.name] = shopView;
            }
            
        }
        else
        {
            SingleBase<UIManager>.getInstance.Close<UIShopView>(null);
        }
        isShopChanging = false;
        if (togShop.isOn != isSelect)
        {
            OnTogShopClick(togShop.isOn);
        }
    }

    protected UIMainStoryView _mainStoryView;

    /// <summary>
    /// Opens the story view ahead of time and parents it under StoryRoot. The method is awaitable,
    /// so callers can finish it before Open runs and Open can then select the story tab.
    /// </summary>
    public async System.Threading.Tasks.Task Init()
    {
        _mainStoryView = await SingleBase<UIManager>.getInstance.Open<UIMainStoryView>();
        _mainStoryView.transform.SetParent(StoryRoot);
    }

    /// <summary>
    /// Handle to the running countdown. RefreshPower stops it before starting another, so only one
    /// countdown ticks at a time.
    /// </summary>
    private TaskManager.TaskState yieldPowerTime;
    private void RefreshPower()
    {
        // With power 3, the add icon shows, the label shows the regen time and the countdown
        // restarts. With power 5, the icon is hidden, the label gets its fixed full-power text and
        // the countdown stops.
        int power = GameManager.Instance.PlayerInfo.GetResNum(ItemEnum.Power);
        picAddPower.gameObject.SetActive(power < 5);
        if (power >= 5)
        {
            lblPowerTime.text = "全满";
            if (yieldPowerTime != null && yieldPowerTime.IsRuning)
            {
                yieldPowerTime.Stop();
            }
        }
        else
        {
            lblPowerTime.text =GameTool.TimeToString(GameManager.Instance.ControllerManager.GetController<PowerAddController>().PowerAddTime);
            if (yieldPowerTime != null && yieldPowerTime.IsRuning)
            {
                yieldPowerTime.Stop();
            }

            yieldPowerTime = TaskManager.CreateTask(YieldShowPower());
        }
    }

    /// <summary>
    /// Because this is a do-while, the first update comes after a one-second wait. The loop ends
    /// after the tick in which power reaches 5, and the full-power label then comes from
    /// RefreshPower.
    /// </summary>
    IEnumerator YieldShowPower()
    {
        do
        {
            yield return GameConfig.WaitForSecondsByOne;
            lblPowerTime.text =GameTool.TimeToString(GameManager.Instance.ControllerManager.GetController<PowerAddController>().PowerAddTime);

        } while (GameManager.Instance.PlayerInfo.GetResNum(ItemEnum.Power)<5);
    }
    /// <summary>
    /// Hides every recorded page with Show(false) rather than closing it through UIManager.
    /// </summary>
    protected override async void Close()
    {
        base.Close();
        foreach (var item in dicPages)
        {
            item.Value.Show(false);
        }
    }
}
