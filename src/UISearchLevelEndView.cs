/*
 * Shows the end screen of a search level: a win or lose sound, the matching result group, title
 * art, colour and a random encouraging line, then the experience bar and up to two rewards. Open
 * calls RefreshView, which awaits the end-view atlas before filling the title and the experience
 * and difficulty labels, then calls RefreshReward and PlayExpTween. Result data comes from the
 * room's GameResult and from the SearchLevelEndController's last and current level and experience
 * values. Both buttons set closeIndex before asking the UI manager to close the view, and the
 * Close override reads it to choose the follow-up.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using LocalModels.Bean;

/// <summary>
/// 追光游戏结束
/// </summary>
public class UISearchLevelEndView : UIBase
{
    [UIItem("lblDes")] private Text lblDes;
    [UIItem("picTitle")] private Image picTitle;
    [UIItem("picTopBG")] private Image picTopBG;
    [UIItem("picSlider")] private Image picSlider;
    [UIItem("lblSlider")] private Text lblSlider;
    [UIItem("lblDifficult")] private Text lblDifficult;
    [UIItem("GroupReward")] private Transform groupReward;
    [UIItem("GroupLose")] private Transform groupLose;
    [UIItem("btnRestart")] private Button btnRestart;
    [UIItem("btnBack")] private Button btnBack;
    [UIItem("lblWinText")] private Text lblWinText;
    [UIItem("lblLoseText")] private Text lblLoseText;
    /// <summary>
    /// Two fixed reward slots, bound to the children RewardItem1 and RewardItem2 in InitView.
    /// </summary>
    private RewardItem[] rewardItemArray = new RewardItem[2];
    private StoryController _storyController;
    private SearchLevelEndController _levelEndController;

    protected override void InitView()
    {
        base.InitView();
        for (int i = 0; i < rewardItemArray.Length; i++)
        {
            rewardItemArray[i] = new RewardItem(this.GetChildElement<Transform>($"RewardItem{i + 1}"));
        }

        GameTool.SetBtnFunc(btnBack, OnBtnBackClick);
        GameTool.SetBtnFunc(btnRestart, OnBtnRestartClick);

        _storyController = SingletonMono<GameManager>.Instance.ControllerManager.GetController<StoryController>();
        _levelEndController =
            SingletonMono<GameManager>.Instance.ControllerManager.GetController<SearchLevelEndController>();
    }

    protected override void Open(params object[] values)
    {
        base.Open(values);
        RefreshView();
    }

    /// <summary>
    /// Everything after the atlas await, including the reward list and the experience tween, runs
    /// only once the atlas has loaded, which can be after Open has returned.
    /// </summary>
    private async void RefreshView()
    {
        // GroupReward is shown only on Win, so any other result hides both groups.
        if (SingletonMono<GameManager>.Instance.RoomManager.GameResult == GameResult.Lose)
        {
            SingleBase<SoundManager>.getInstance.PlaySound(SoundName.Failed, false);
        }
        else
        {
            SingleBase<SoundManager>.getInstance.PlaySound(SoundName.Success, false);
        }
        groupLose.gameObject.SetActive(SingletonMono<GameManager>.Instance.RoomManager.GameResult == GameResult.Lose);
        groupReward.gameObject.SetActive(SingletonMono<GameManager>.Instance.RoomManager.GameResult == GameResult.Win);
        SpriteAtlas atlas = await ResourcesManager.GetSpriteAtlas("AtlasEndView");
        lblDifficult.text = _levelEndController.LastLevelData.DataTemp.DifficultName;
        // Starting fill is the previous experience over the played level's LevelUpExp; a
        // LevelUpExp of 0 makes the value infinite or NaN.
        var sliderValue =
            (float)_levelEndController.LastExp / _levelEndController.LastLevelData.DataTemp.LevelUpExp;
        // The starting label is a whole percentage with no percent sign, e.g. 30 of 120 exp gives
        // 0.25 and shows 25; the tween updates add the sign.
        lblSlider.text = (sliderValue * 100).ToString("0");
        picSlider.fillAmount = sliderValue;
        switch (SingletonMono<GameManager>.Instance.RoomManager.GameResult)
        {
            case GameResult.Win:
                lblDes.text = "成功！";
                picTitle.sprite = atlas.GetSprite("UI_ZJM_hengfu_01_01");
                picTopBG.color = GameTool.HexToColor("FBF7D2FF");
                // Random.Range with int bounds excludes the upper bound, so ind runs from 0 to
                // Count - 1.
                int ind = UnityEngine.Random.Range(0, GameConfig.ListWinExcitationText.Count);
                // Both lists must be non-empty or indexing throws.
                lblWinText.text = GameConfig.ListWinExcitationText[ind];
                break;
            case GameResult.Lose:
                lblDes.text = "失败！";
                picTitle.sprite = atlas.GetSprite("UI_YXJS_hengfu_01");
                picTopBG.color = GameTool.HexToColor("9AAEB0FF");
                groupReward.gameObject.SetActive(false);
                int index = UnityEngine.Random.Range(0, GameConfig.ListLoseExcitationText.Count);
                lblLoseText.text = GameConfig.ListLoseExcitationText[index];
                break;
        }

        // Rewards come from LastLevelData, the level just played, not from CurLevelData.
        RefreshReward();
        PlayExpTween();
    }

    private void PlayExpTween()
    {
        // When difficulty went up, the bar fills to full, then resets to 0% with the new
        // difficulty name.
        if (_levelEndController.CurLevelData.DataTemp.Difficult > _levelEndController.LastLevelData.DataTemp.Difficult)
        {
            // SetSpeedBased makes 0.5 a speed in fill units per second, so a full bar takes up to
            // 2 seconds.
            picSlider.DOFillAmount(1, 0.5f).SetSpeedBased().OnComplete(() =>
                {
                    picSlider.fillAmount = 0;
                    lblSlider.text = 0 + "%";
                    lblDifficult.text = _levelEndController.CurLevelData.DataTemp.DifficultName;
                })
                .OnUpdate(() => { lblSlider.text = (picSlider.fillAmount * 100).ToString("0") + "%"; });
        }
        else
        {
            // The target fill is the current experience over the current level's LevelUpExp, e.g.
            // 60 of 200 gives 0.3, so the bar moves from the starting fill to 0.3 at 0.5 per
            // second.
            float sliderValue = (float)_levelEndController.CurExp /
                                _levelEndController.CurLevelData.DataTemp.LevelUpExp;
            picSlider.DOFillAmount(sliderValue, 0.5f).SetSpeedBased().OnUpdate(() =>
            {
                // At max level the label shows MAX rather than a percentage on every update.
                if (_levelEndController.IsMax)
                {
                    lblSlider.text = "MAX";
                }
                else
                {
                    lblSlider.text = (picSlider.fillAmount * 100).ToString("0") +
                                     "%";
                }
            });
        }
    }

    private void RefreshReward()
    {
        // Only two reward slots exist; a reward table with more than two entries would index past
        // the array.
        Dictionary<int, int> reward = _levelEndController.LastLevelData.GetReward();
        for (int i = 0; i < rewardItemArray.Length; i++)
        {
            // Slots past the reward count are hidden, e.g. a single reward leaves RewardItem2
            // hidden.
            rewardItemArray[i].SetActive((i < reward.Count) ? true : false);
        }

        int index = 0;
        // The dictionary's enumeration order decides which reward lands in which slot.
        foreach (var pair in reward)
        {
            rewardItemArray[index].RefreshReward(pair.Key, pair.Value);
            index++;
        }
    }

    /// <summary>
    /// 点击返回按钮
    /// </summary>
    private void OnBtnBackClick()
    {
        // closeIndex tells Close what to do after the view shuts: 0 releases the battle, 1
        // restarts the same chapter.
        closeIndex = 0;
        SingleBase<UIManager>.getInstance.Close<UISearchLevelEndView>();
    }

    /// <summary>
    /// 点击重新开始按钮
    /// </summary>
    private void OnBtnRestartClick()
    {
        closeIndex = 1;
        SingleBase<UIManager>.getInstance.Close<UISearchLevelEndView>();
    }

    /// <summary>
    /// 关闭之后
    /// </summary>
    private int closeIndex = 0;

    /// <summary>
    /// base.Close runs before the follow-up chosen by closeIndex; a closeIndex other than 0 or 1
    /// adds no follow-up.
    /// </summary>
    protected override void Close()
    {
        base.Close();
        switch (closeIndex)
        {
            case 0:
                SingletonMono<GameManager>.Instance.BattleRelease(false, true);
                break;
            case 1:
                // ChapterID is read before BattleRelease, since the release may clear the room.
                int chapterId = SingletonMono<GameManager>.Instance.RoomManager.ChapterID;
                SingletonMono<GameManager>.Instance.BattleRelease(false, false);
                SingletonMono<GameManager>.Instance.RestartGame(chapterId, -1, -1, GameType.SearchLevel);
                break;
        }
    }

    /// <summary>
    /// One reward slot; its child parts are found once in the constructor and refilled on each
    /// open.
    /// </summary>
    class RewardItem
    {
        public Transform Transform;
        public Text lblName;
        public Text lblNum;
        public Image picIcon;

        public RewardItem(Transform transform)
        {
            Transform = transform;

            lblName = GameTool.FindObj<Text>(Transform, "lblName");
            lblNum = GameTool.FindObj<Text>(Transform, "image/lblNum");
            picIcon = GameTool.FindObj<Image>(Transform, "picRewardIcon");
        }

        /// <summary>
        /// 设置显示隐藏
        /// </summary>
        public void SetActive(bool active)
        {
            Transform.gameObject.SetActive(active);
        }

        /// <summary>
        /// 刷新获得的物品
        /// </summary>
        public async void RefreshReward(int id, int num)
        {
            // An ID with no item data returns early, so the slot keeps the name, count and icon it
            // showed before.
            ItemDataItem item = DataModuleManger.GetDataModule<ItemDataModule>().GetData(id);
            if (item == null)
            {
                return;
            }

            lblName.text = item.DataTemp.ItemName;
            lblNum.text = num.ToString();
            // Name and count appear at once, while the icon is set only after the game-item atlas
            // loads.
            SpriteAtlas atlas = await ResourcesManager.GetSpriteAtlas("AtlasGameItem");
            picIcon.sprite = atlas.GetSprite(item.DataTemp.ItemIcon);
        }
    }
}
