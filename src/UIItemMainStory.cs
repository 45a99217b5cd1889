/*
 * A scroll-list cell for one story chapter, filled by UpdateContent with a ChaptersDataItem. The
 * chapter background is loaded through Addressables, and the cell keeps only the latest sprite: it
 * releases the previous one and discards a load that finished after the cell was given another
 * chapter. Unlocked chapters show start and info buttons plus progress as played games over total;
 * locked chapters show a mask. Starting goes through StartGame, which requests an ad, checks power
 * for the next chapter game and hands the chapter to the opera controller. A chapter whose games
 * have all been played first opens a chapter view and starts from that view's callback.
 */
using System;
using System.Threading.Tasks;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class UIItemMainStory : FancyScrollRectCell<ChaptersDataItem,FancyScrollRectContext>
{
    [UIItem("lblTitle")]
    private Text lblTitle;
    [UIItem("lblStoryProgress")]
    private Text lblStoryProgress;
    [UIItem("picComplate")]
    private Image picComplate;
    [UIItem("picBackground")]
    private Image picBackground;
    [UIItem("picMask")]
    private Image picMask;
    [UIItem("btnStart")]
    private Button btnStart;
    [UIItem("btnInfo")]
    private Button btnInfo;
    [UIItem("lblIndex")]
    private Text lblIndex;
    [UIItem("lblLock")]
    private Text lblLock;
    [UIItem("btnChange")]
    private Button btnChange;
    [UIItem("btnSearch")]
    private Button btnSearch;

    [UIItem("picDifficultLevelSlider")]
    private Image picDifficultLevelSlider;
    [UIItem("lblDifficultLevelSlider")]
    private Text lblDifficultLevelSlider;
    [UIItem("lblDifficultLevel")]
    private Text lblDifficultLevel;



    /// <summary>
    /// Cached local position; UpdatePosition rewrites y and x and keeps the z read in InitView.
    /// </summary>
    Vector3 myPos;
    [UIItem("GroupSearch")]
    Transform groupSearch;
    [UIItem("GroupFind")]
    Transform groupFind;
    protected StoryController _storyController;
    protected OperaController _operaController;
    /// <summary>
    /// The controllers are fetched once here, and every click handler and UpdateContent uses them,
    /// so this has to run before any of those.
    /// </summary>
    protected override void InitView()
    {
        base.InitView();
        myPos = transform.localPosition;
        _storyController = SingletonMono<GameManager>.Instance.ControllerManager.GetController<StoryController>();
        _operaController = SingletonMono<GameManager>.Instance.ControllerManager.GetController<OperaController>();
        GameTool.SetBtnFunc(btnStart, OnBtnStartClick);
        GameTool.SetBtnFunc(btnInfo, OnBtnInfoClick);
        GameTool.SetBtnFunc(btnChange, OnBtnChangeClick);
        GameTool.SetBtnFunc(btnSearch, OnBtnSearchClick);
    }
    /// <summary>
    /// Null until the first UpdateContent; OnBtnInfoClick is the only handler that checks for that.
    /// </summary>
    protected ChaptersDataItem myData;
    /// <summary>
    /// The Addressables sprite currently shown, kept so it can be released when a new background
    /// replaces it.
    /// </summary>
    protected Sprite lastBackground;




    void OnBtnInfoClick()
    {
        if (myData == null)
        {
            return;
        }
        _storyController.OpenInfoTip(myData, btnInfo.transform.position);
    }
    /// <summary>
    /// Refused with a tip while matchmaking is in progress.
    /// </summary>
    async void OnBtnStartClick()
    {
        if (SingletonMono<GameManager>.Instance.MatchingManager.IsMatching)
        {
            PopupBoxManager.ShowTip("当前正在匹配中···");
            return;
        }
        int chapterId = myData.DataTemp.ID;
        // When the played count reaches the chapter's content count (for example 5 of 5), the
        // chapter view opens first. Its callback refreshes the progress text for find-level
        // chapters and then starts the game. Otherwise the game starts at once.
        if (_storyController.GetChapterGame(chapterId).Count >= myData.ListChapterContent.Count)
        {
            UIChapterTrueView chapterTrueView = await SingleBase<UIManager>.getInstance.Open<UIChapterTrueView>();
            chapterTrueView.SetChapterId(chapterId, () =>
             {
                 if (_storyController.GetGameTyoe(myData.DataTemp.ID) == GameType.FindLevel)
                 {
                     lblStoryProgress.text = string.Format("{0}/{1}", _storyController.GetChapterGame(myData.DataTemp.ID).Count, myData.ListChapterContent.Count);
                 }
                 StartGame();
             });
        }
        else
            StartGame();
    }

    /// <summary>
    /// The ad call comes before the power check, so it runs even when power is short and the game
    /// does not start. The steps are: next game id, its energy cost, the power check, and only then
    /// closing the main view and showing the opera front.
    /// </summary>
    protected void StartGame()
    {
        //显示广告
        SDKManager.ShowVideo(ADTrigger.ClickStroyStartGame);
        int chapterGameId = _storyController.GetNextChapterGame(myData.DataTemp.ID);
        var chapterGameData = DataModuleManger.GetDataModule<ChapterGameDataModule>().GetData(chapterGameId);
        int useEnergy = chapterGameData.DataTemp.EnergyUse;
        if (!SingletonMono<GameManager>.Instance.PlayerInfo.IsHaveRes(ItemEnum.Power, useEnergy))
        {
            SingletonMono<GameManager>.Instance.ControllerManager.GetController<PowerAddController>().ShowNoPowerTip(null);
            return;
        }
        SingleBase<UIManager>.getInstance.Close<UIMainView>();
        _operaController.SetChapterGameId(myData, chapterGameId);
        _operaController.ShowOperaFront();
    }


    /// <summary>
    /// Marks this cell as selected and reports Index * 2 + index, which gives each cell two slots:
    /// cell 3 with toggle 1 sends 7.
    /// </summary>
    public void OnTogMyChanged(int index)
    {
        Context.SelectedIndex = Index;
        Context.ActionOnSelectedChanged?.Invoke(Index * 2 + index);
    }



    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Places the cell at local y = viewportPosition and x = 0, keeping z.
    /// </summary>
    protected override void UpdatePosition(float position, float viewportPosition)
    {
        myPos.y = viewportPosition;
        myPos.x = 0;
        transform.localPosition = myPos;
    }

    public async override void UpdateContent(ChaptersDataItem itemData)
    {
        myData = itemData;
        int chapterId = itemData.DataTemp.ID;
        lblTitle.text = itemData.DataTemp.ChapterName;
        lblIndex.text = string.Format("第{0}章", itemData.DataTemp.ID);
        // async void: myData and the two labels are set at once, but the background, buttons and
        // progress change only after the sprite load completes.
        var sprite = await Addressables.LoadAssetAsync<Sprite>("Assets/ResourcesTemp/Textures/ChapterBackGroud/" + myData.DataTemp.ChapterIcon + ".png").Task;
        // The cell was given another chapter during the load: the newer call fills it.
        if (myData != itemData)
        {
            Addressables.Release(sprite);
            return;
        }
        // The background this cell loaded before is released once it is replaced.
        if (lastBackground != null)
        {
            Addressables.Release(lastBackground);
        }
        lastBackground = sprite;
        picBackground.sprite = sprite;
        btnChange.gameObject.SetActive(false);
        RefreshGameType();
        // Unlocked chapters show start and info, plus the complete mark once the chapter is
        // finished. Locked chapters clear the progress text that RefreshGameType has just written,
        // and hide the buttons behind the mask.
        if (_storyController.ContainsStory(chapterId))
        {
            picMask.gameObject.SetActive(false);
            btnStart.gameObject.SetActive(true);
            btnInfo.gameObject.SetActive(true);
            if (_storyController.IsComplateStory(chapterId))
            {
                picComplate.gameObject.SetActive(true);
            }
            else
            {
                picComplate.gameObject.SetActive(false);
            }
        }
        else
        {
            lblStoryProgress.text = "";
            btnInfo.gameObject.SetActive(false);
            picMask.gameObject.SetActive(true);
            btnStart.gameObject.SetActive(false);
            picComplate.gameObject.SetActive(false);
        }
    }

    #region SearchLevel
    void OnBtnChangeClick()
    {
    }

    /// <summary>
    /// Shows the find group, hides the search group and writes progress as played/total, for
    /// example "3/8".
    /// </summary>
    void RefreshGameType()
    {
        groupSearch.gameObject.SetActive(false);
        groupFind.gameObject.SetActive(true);
        lblStoryProgress.text= string.Format("{0}/{1}", _storyController.GetChapterGame(myData.DataTemp.ID).Count, myData.ListChapterContent.Count);
    }
    /// <summary>
    /// Unlike the start button, this path checks neither matchmaking nor power before starting the
    /// search game.
    /// </summary>
    void OnBtnSearchClick()
    {
        SDKManager.ShowVideo(ADTrigger.ClickSearchStartGame);
        _operaController.StartSearchGame(myData.DataTemp.ID);
    }

    /// <summary>
    /// Acts only on search-level chapters that have data for their current difficulty level. At the
    /// maximum level it shows "MAX" and a full bar. Otherwise the 0 to 1 fraction is shown rounded
    /// as a percentage, so 0.456 gives "46%" and a fill of 0.456.
    /// </summary>
    void RefreshDifficultLevelSlider(int chapterId)
    {
        if (_storyController.GetGameTyoe(myData.DataTemp.ID) == GameType.SearchLevel)
        {
            var data = DataModuleManger.GetDataModule<SearchLevelDataModule>().GetData(chapterId, _storyController.GetChapterDifficultLevel(chapterId));
            if (data == null)
            {
                return;
            }
            lblDifficultLevel.text = data.DataTemp.DifficultName;
            if (_storyController.IsChapterDifficultMaxLevel(chapterId))
            {
                lblDifficultLevelSlider.text = "MAX";
                picDifficultLevelSlider.fillAmount = 1;
            }
            else
            {
                float slider = _storyController.ChapterDifficultExpSlider(chapterId);
                lblDifficultLevelSlider.text = (slider * 100).ToString("0") + "%";
                picDifficultLevelSlider.fillAmount = slider;
            }
        }
    }
    #endregion




}
