/*
 * Shows the end-of-round standings for up to four players. Rows first appear in the order of
 * ListActorResultTemp and roll up their scores. They then animate into the final order from
 * ListActorResult, lower ranks turn gray, and a countdown starts. Open calls RefreshPlayer, which
 * lets the layout group place the rows once, records where it put them in posArray, then switches
 * the layout off so tweens can move rows freely. Every row's async RefreshPlayer ends by calling
 * Sort, and every row's gray tween ends by calling StartTimer; the isStor and isStartTimer flags
 * let only the first call of each run.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// UI回合结束
/// </summary>
public class UIRoundEndView : UIBase
{
    [Header("文字滚动时长")]
    public float RollTextTime = 1f;
    [Header("文字滚动与开始排序的间隔时间")]
    public float RollTextBySortInsertTime = 2f;
    [Header("最大缩放值")]
    public float PlayerItemMaxScale = 1.5f;
    [Header("最大缩放值时间")]
    public float PlayerItemMaxScaleTime = 0.3f;
    [Header("最小缩放值")]
    public float PlayerItemMinScale = 1.0f;
    [Header("最小缩放值时间")]
    public float PlayerItemMinScaleTime = 0.3f;
    [Header("位移时间")]
    public float PlayerItemMoveTime = 0.5f;
    [Header("开始置灰前等待时长")]
    public float PlayerItemGrayDelay = 0.7f;
    [Header("置灰持续时间")]
    public float PlayerItemGrayTime = 2f;
    [Header("名次间隔")]
    public float Padding = 400;

    /// <summary>
    /// Each row builds its own material from this shader in PlayerItem.Init, and the gray animation
    /// drives that material's "_Value" float from 0 to 1.
    /// </summary>
    [SerializeField] private Shader grayShader;
    [UIItem("lblRound")] private Text lblRound;
    [UIItem("lblTimer")] private Text lblTime;
    /// <summary>
    /// The same "List" object is bound three times, as layout group, RectTransform and size fitter,
    /// so RefreshPlayer can switch layout on and off and read the list's size.
    /// </summary>
    [UIItem("List")] private VerticalLayoutGroup List;
    [UIItem("List")] private RectTransform listTrans;
    [UIItem("List")] private ContentSizeFitter _sizeFitter;
    private MatchEndController _matchEndController;
    [UIItem("GroupInfo")] private RectTransform groupInfo;

    /// <summary>
    /// There are four fixed rows, and rows are indexed by result position, so the result lists are
    /// expected to hold at most four actors.
    /// </summary>
    private PlayerItem[] PlayerItemArray = new PlayerItem[4];
    /// <summary>
    /// These are the slot positions captured after the layout pass; posArray[i] is where the actor
    /// ranked i+1 ends up.
    /// </summary>
    private Vector3[] posArray = new Vector3[4];
    /// <summary>
    /// Maps an actor ID to the row showing that actor and is rebuilt on every refresh.
    /// </summary>
    private Dictionary<int, PlayerItem> dicActorItem = new Dictionary<int, PlayerItem>();

    protected override void InitView()
    {
        base.InitView();
        for (int i = 0; i < PlayerItemArray.Length; i++)
        {
            // Row i wraps the child MatchEndPlayerItem{i+1}, so i=0 wraps MatchEndPlayerItem1.
            PlayerItemArray[i] = new PlayerItem(
                this.GetChildElement<Transform>($"MatchEndPlayerItem{i + 1}"));
            PlayerItemArray[i].Init(grayShader);
        }

        _matchEndController = SingletonMono<GameManager>.Instance.ControllerManager
            .GetController<MatchEndController>();
    }


    protected override void Open(params object[] values)
    {
        base.Open(values);
        SDKManager.ShowVideo(ADTrigger.EnterRoundResult, null);
        // Resetting the guard here lets this round's countdown start; nothing else clears it.
        isStartTimer = false;
        RefreshPlayer();
    }

    /// <summary>
    /// <para>刷新倒计时</para>
    /// </summary>
    /// <param name="timer">秒</param>
    public void RefreshTime(int timer)
    {
        lblTime.text = timer.ToString();
    }

    /// <summary>
    /// The first Sort call of a round sets this flag and RefreshPlayer clears it, so only one
    /// reordering runs per opening even though every row calls Sort.
    /// </summary>
    private bool isStor = false;

    /// <summary>
    /// <para>刷新玩家</para>
    /// </summary>
    private async void RefreshPlayer()
    {
        isStor = false;
        lblRound.text = $"回合：{SingletonMono<GameManager>.Instance.RoomManager.RoundIndex}/2";
        lblTime.gameObject.SetActive(false);
        dicActorItem.Clear();

        // Layout and fitter are turned back on so the active rows get placed and the list gets
        // sized again.
        List.enabled = true;
        _sizeFitter.enabled = true;
        //先按顺序位置排序
        for (int i = 0; i < PlayerItemArray.Length; i++)
        {
            // Rows beyond the number of results are hidden, so with 3 results row 4 is hidden and
            // the layout counts only the shown rows.
            PlayerItemArray[i].SetActive(i < SingletonMono<GameManager>.Instance.RoomManager.ListActorResult.Count);
            PlayerItemArray[i].Transform.localPosition = posArray[i];
        }

        // Forces the layout to run now instead of at end of frame, so the sizeDelta and
        // localPosition values read below are current.
        LayoutRebuilder.ForceRebuildLayoutImmediate(listTrans);

        // The panel height follows the list; a list 600 tall with Padding 400 gives 1000.
        groupInfo.sizeDelta = new Vector2(groupInfo.sizeDelta.x, listTrans.sizeDelta.y + Padding);

        // Layout is switched off so the layout group does not overwrite the DOTween moves started
        // by Sort.
        _sizeFitter.enabled = false;
        List.enabled = false;
        //获取UI默认值
        for (int i = 0; i < PlayerItemArray.Length; i++)
        {
            // Positions are captured after the rebuild; these are the slots Sort later moves rows
            // into.
            posArray[i] = PlayerItemArray[i].Transform.localPosition;
        }


        // Rows are filled in the order of ListActorResultTemp, and dicActorItem maps actor ID to the
        // row showing that actor.
        for (int i = 0; i < SingletonMono<GameManager>.Instance.RoomManager.ListActorResultTemp.Count; i++)
        {
            dicActorItem[SingletonMono<GameManager>.Instance.RoomManager.ListActorResultTemp[i].ActorInfo.ID] =
                PlayerItemArray[i];
            PlayerItemArray[i].RefreshPlayer(SingletonMono<GameManager>.Instance.RoomManager.ListActorResultTemp[i]);
        }

        // ListActorResult gives the final order; every ID in it must already be in dicActorItem, or
        // the lookup throws.
        for (int i = 0; i < SingletonMono<GameManager>.Instance.RoomManager.ListActorResult.Count; i++)
        {
            // Ranks are 1-based, so the first entry of the final order shows "1".
            var rankNum = i + 1;
            dicActorItem[SingletonMono<GameManager>.Instance.RoomManager.ListActorResult[i].ActorInfo.ID].RankIndex =
                rankNum;
            dicActorItem[SingletonMono<GameManager>.Instance.RoomManager.ListActorResult[i].ActorInfo.ID].lblIndex.text =
                rankNum.ToString();
        }
    }

    /// <summary>
    /// <para>开始排序</para>
    /// </summary>
    public void Sort()
    {
        if (isStor)
        {
            return;
        }

        isStor = true;
        // The actor at index i of the final order moves to slot i; a row already in that slot only
        // runs the gray step.
        for (int i = 0; i < SingletonMono<GameManager>.Instance.RoomManager.ListActorResult.Count; i++)
        {
            dicActorItem[SingletonMono<GameManager>.Instance.RoomManager.ListActorResult[i].ActorInfo.ID]
                .Sort(posArray[i]);
        }
    }

    /// <summary>
    /// Every row's gray tween calls StartTimer when it completes, but this flag lets only the first
    /// call show the label and start the controller countdown; Open resets it.
    /// </summary>
    private bool isStartTimer = false;

    /// <summary>
    /// <para>开始倒计时</para>
    /// </summary>
    public void StartTimer()
    {
        if (isStartTimer)
        {
            return;
        }

        isStartTimer = true;
        lblTime.gameObject.SetActive(true);
        // The label is shown starting at 3 when the controller countdown is started.
        lblTime.text = 3.ToString();
        _matchEndController.StartTimer();
    }

    /// <summary>
    /// 单个玩家信息
    /// </summary>
    class PlayerItem
    {
        public Image picBg;
        public Transform Transform;
        public Text lblName;
        public Text lblFindScore;
        public Text lblTimeScore;
        public Text lblAllScore;
        public Text lblIndex;
        public Image picIcon;
        public Text lblNumScore;
        public Image PIcHeadBG;
        /// <summary>
        /// A single material is shared by every Image under this row, so the whole row grays
        /// together.
        /// </summary>
        private Material _material;
        private Vector3 pos;
        private Image[] _images;
        /// <summary>
        /// This is the 1-based final rank, set by the view's RefreshPlayer and read by
        /// PlayGrayAnimation.
        /// </summary>
        public int RankIndex;

        public PlayerItem(Transform transform)
        {
            Transform = transform;
        }

        /// <summary>
        /// <para>初始化Item</para>
        /// </summary>
        public void Init(Shader grayShader)
        {
            picBg = Transform.GetComponent<Image>();
            lblName = GameTool.FindObj<Text>(Transform, "lblName");
            lblFindScore = GameTool.FindObj<Text>(Transform, "lblFindScore");
            lblAllScore = GameTool.FindObj<Text>(Transform, "lblAllScore");
            lblTimeScore = GameTool.FindObj<Text>(Transform, "lblTimeScore");
            lblIndex = GameTool.FindObj<Text>(Transform, "PIcNum/LblNum");
            picIcon = GameTool.FindObj<Image>(Transform, "PIcHeadBG/PicMask/PicHead");
            lblNumScore = GameTool.FindObj<Text>(Transform, "lblNumScore");
            PIcHeadBG = GameTool.FindObj<Image>(Transform, "PIcHeadBG");
            pos = Transform.localPosition;

            _material = new Material(grayShader);
            // Inactive children are included (true), so images that are currently hidden also get
            // the gray material.
            _images = Transform.GetComponentsInChildren<Image>(true);
        }

        /// <summary>
        /// <para>刷新玩家</para>
        /// </summary>
        public async void RefreshPlayer(ActorBattleData actor)
        {
            // The local player's row gets its own background and head-frame color; other rows get
            // a different background and a white head frame.
            if (actor.ActorInfo.ID == SingletonMono<GameManager>.Instance.PlayerInfo.ID)
            {
                if (ColorUtility.TryParseHtmlString("#8CC1C7FF", out Color color))
                {
                    picBg.color = color;
                }

                if (ColorUtility.TryParseHtmlString("#8CC1C7FF", out color))
                {
                    PIcHeadBG.color = color;
                }
            }
            else
            {
                if (ColorUtility.TryParseHtmlString("#164879FF", out Color color))
                {
                    picBg.color = color;
                }

                PIcHeadBG.color = Color.white;
            }

            // Gray is reset to 0 because rows are reused from round to round.
            for (int i = 0; i < _images.Length; i++)
            {
                _images[i].material = _material;
                _images[i].material.SetFloat("_Value", 0);
            }

            lblName.text = actor.ActorInfo.Name;
            lblFindScore.text = "0";
            lblAllScore.text = "0";
            lblTimeScore.text = "0";
            lblNumScore.text = "0";
            // The icon is awaited before any rolling starts, so a slow load delays the whole score
            // sequence.
            picIcon.sprite = await ResourcesManager.GetSprite(actor.ActorInfo.Icon, "PlayerIcon/", ".png");

            // Four scores roll one after another, each followed by a RollTextTime wait except the
            // last, which waits RollTextBySortInsertTime. With defaults 1 and 2, Sort is reached
            // about 3 + 2 = 5 seconds after the icon loads.
            float time = SingleBase<UIManager>.getInstance.GetView<UIRoundEndView>().RollTextTime;
            GameTool.PlayNumberRollTween(0, actor.FindScore, time, lblFindScore);
            await Task.Delay((int)(time * 1000));

            GameTool.PlayNumberRollTween(0, actor.TimeScore, time, lblTimeScore);

            await Task.Delay((int)(time * 1000));

            GameTool.PlayNumberRollTween(0, actor.RoundRewardScore, time, lblNumScore);

            await Task.Delay((int)(time * 1000));

            GameTool.PlayNumberRollTween(0, actor.ScoreTotal, time, lblAllScore);
            await Task.Delay((int)(SingleBase<UIManager>.getInstance.GetView<UIRoundEndView>().RollTextBySortInsertTime *
                                   1000));
            // Every row calls this; the view's isStor flag keeps only the first call.
            SingleBase<UIManager>.getInstance.GetView<UIRoundEndView>().Sort();
        }

        /// <summary>
        /// <para>设置Icon显示</para>
        /// </summary>
        public void SetActive(bool active)
        {
            Transform.gameObject.SetActive(active);
        }

        /// <summary>
        /// <para>排序</para>
        /// </summary>
        public void Sort(Vector3 pos)
        {
            UIRoundEndView view = SingleBase<UIManager>.getInstance.GetView<UIRoundEndView>();
            // A row within one unit of its slot counts as already in place and skips the
            // scale-move-scale sequence.
            if (Vector3.Distance(pos, Transform.localPosition) > 1)
            {
                // The sequence is: grow to PlayerItemMaxScale, move to the slot, shrink to
                // PlayerItemMinScale, then gray. With defaults this takes 0.3 + 0.5 + 0.3 seconds.
                Transform.DOScale(Vector3.one * view.PlayerItemMaxScale, view.PlayerItemMaxScaleTime).OnComplete(() =>
                {
                    Transform.DOLocalMove(pos, view.PlayerItemMoveTime).OnComplete(() =>
                    {
                        Transform.DOScale(Vector3.one * view.PlayerItemMinScale, view.PlayerItemMinScaleTime)
                            .OnComplete(() => { PlayGrayAnimation(); });
                    });
                });
            }
            else
            {
                PlayGrayAnimation();
            }
        }

        /// <summary>
        /// <para>播放置灰动画</para>
        /// </summary>
        private async void PlayGrayAnimation()
        {
            UIRoundEndView view = SingleBase<UIManager>.getInstance.GetView<UIRoundEndView>();
            await Task.Delay((int)(view.PlayerItemGrayDelay * 1000));
            float grayValue = 0;

            // The tween runs for every row, even rows that are not grayed, because its completion
            // is what triggers StartTimer.
            var tween = DOTween.To(() => { return grayValue; }, x => grayValue = x, 1, view.PlayerItemGrayTime);
            bool isGray = false;
            // With more than two results, ranks 3 and 4 gray; with exactly two, only rank 2; with
            // one, none. For example, 4 players gray ranks 3 and 4.
            if (SingletonMono<GameManager>.Instance.RoomManager.ListActorResult.Count > 2)
            {
                if (RankIndex > 2)
                {
                    isGray = true;
                }
            }
            else if (SingletonMono<GameManager>.Instance.RoomManager.ListActorResult.Count == 2 && RankIndex == 2)
            {
                isGray = true;
            }

            tween.OnUpdate(() =>
            {
                if (isGray)
                {
                    for (int i = 0; i < _images.Length; i++)
                    {
                        _images[i].material.SetFloat("_Value", grayValue);
                    }
                }
            }).OnComplete(() => { SingleBase<UIManager>.getInstance.GetView<UIRoundEndView>().StartTimer(); });
        }
    }
}
