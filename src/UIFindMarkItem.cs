/*
 * A tappable hidden-object marker in a find level. It becomes found through the player's tap or
 * through a find event for the same player, level and group. When found it shows a filling
 * selection mask, plays a sound once and stops its hint trail. Awake caches the child widgets and
 * moves the trail object up to the marker's parent, and ShowTip starts a trail that loops around
 * the marker's rotated rectangle through a DOTween path. Init has to run before use to reset the
 * found state and store the level id used for event filtering and find counts.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core.PathCore;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIFindMarkItem : MonoBehaviour
{
    /// <summary>
    /// Markers with the same value form one group. It is matched against find events, against the
    /// battle controller's tip group and in the bottom marker lookup.
    /// </summary>
    [SerializeField, Header("组索引")]
    private int groupIndex;
    public string SpecialIcon => specialIcon;
    /// <summary>
    /// Sprite name in the public atlas. Empty or null makes the marker ordinary; any other value
    /// makes IsSpecial true in Awake.
    /// </summary>
    [SerializeField, Header("特殊元素Icon")]
    private string specialIcon;
    private bool isSpecial;
    public bool IsSpecial => isSpecial;
    public int GroupIndex => groupIndex;

    private Button btnClick;
    private Image picSelect;
    private Image picTip;
    private TrailRenderer _trailRenderer;
    private RectTransform _rectTrail;
    private RectTransform _rectTransform;


    /// <summary>
    /// Setting true shows the mask and tweens its fill to 1 over 0.3 s, hides the tip and stops the
    /// trail. Setting false only hides the mask and leaves its fill as it was, which is why Init
    /// also sets fillAmount back to 0.
    /// </summary>
    public bool IsFind
    {
        get { return isFind; }
        private set
        {
            isFind = value;
            picSelect.gameObject.SetActive(isFind);
            if (isFind)
            {
                picSelect.DOFillAmount(1, 0.3f);
                picTip.gameObject.SetActive(false);
                CloseTrail();
            }
        }
    }
    private bool isFind;

    private Camera mainCamera;
    public RectTransform canvasRect;

    public int LevelID
    {
        get;
        private set;
    }

    private void Awake()
    {
        // Worked out once here, so a later change to specialIcon does not change IsSpecial.
        isSpecial = !string.IsNullOrEmpty(specialIcon);
        InitView();
    }
    private void InitView()
    {
        mainCamera = Camera.main;
        // Falls back to the UI root's RectTransform when nothing was assigned in the inspector.
        if (canvasRect == null)
        {
            canvasRect = SingletonMono<GameManager>.Instance.UIRoot.GetComponent<RectTransform>();
        }
        btnClick = GameTool.FindObj<Button>(transform, "btnClick");
        picSelect = GameTool.FindObj<Image>(transform, "picSelectMask");
        picTip = GameTool.FindObj<Image>(transform, "picTip");
        _trailRenderer = GameTool.FindObj<TrailRenderer>(transform, "Trail");
        _rectTrail = _trailRenderer.GetComponent<RectTransform>();
        _trailRenderer.gameObject.SetActive(false);
        _rectTransform = this.GetComponent<RectTransform>();
        // After reparenting, the trail is no longer a child of the marker. Its anchoredPosition is
        // then in the same space as the marker's, which OpenTrail relies on when it adds the
        // marker position to the corner offsets. The marker's rotation is applied to the corners
        // explicitly instead of being inherited.
        _rectTrail.parent = transform.parent;

        btnClick.onClick.AddListener(OnBtnClick);
    }
    /// <summary>
    /// indexTrailPoint is the corner where the current lap starts. listTrailPoint holds the four
    /// corners in the order top-left, top-right, bottom-right, bottom-left.
    /// </summary>
    int indexTrailPoint;
    List<Vector3> listTrailPoint = new List<Vector3>();
    private Tweener _tweener;
    /// <summary>
    /// Killing the tween also ends the onComplete chain that would restart the loop. _tweener stays
    /// null until the first OpenTrail, hence the check.
    /// </summary>
    public void CloseTrail()
    {
        _trailRenderer.gameObject.SetActive(false);
        if (_tweener != null)
        {
            _tweener.Kill();
        }
    }

    public void OpenTrail()
    {
        listTrailPoint.Clear();
        Vector3 recPoint = _rectTransform.anchoredPosition;
        var size = _rectTransform.rect;
        var rot = _rectTransform.rotation;

        //偏移量
        float offsetX = size.width / 2;
        float offsetY = size.height / 2;
        // Each corner is a half-size offset rotated by the marker's rotation. A 200x100 rect with
        // no rotation gives (-100,50), (100,50), (100,-50) and (-100,-50).
        listTrailPoint.Add(rot * new Vector3(-offsetX, offsetY));
        listTrailPoint.Add(rot * new Vector3(offsetX, offsetY));
        listTrailPoint.Add(rot * new Vector3(offsetX, -offsetY));
        listTrailPoint.Add(rot * new Vector3(-offsetX, -offsetY));

        for (int i = 0; i < listTrailPoint.Count; i++)
        {
            // Shifts the corners by the marker's position: with the marker at (300,0), the first
            // corner becomes (200,50).
            listTrailPoint[i] = recPoint + listTrailPoint[i];
        }
        indexTrailPoint = 0;
        // isClear true snaps the trail to the first corner and clears old vertices, so no streak
        // is drawn from where the trail last was.
        StartTrailMove(true);
        _trailRenderer.gameObject.SetActive(true);
    }
    /// <summary>
    /// Each call tweens the trail along a linear path through all four corners in 2 s with linear
    /// ease. onComplete then stores the next index and calls this method again with isClear false,
    /// so the loop runs until CloseTrail kills the tween. The index wraps after the last corner:
    /// from 3 it goes to 0.
    /// </summary>
    private void StartTrailMove(bool isClear)
    {
        Vector3 curPoint = listTrailPoint[indexTrailPoint];
        int nextIndex = indexTrailPoint + 1;
        if (nextIndex >= listTrailPoint.Count)
        {
            nextIndex = 0;
        }
        Vector3 nextPos = listTrailPoint[nextIndex];
        if (isClear)
        {
            _rectTrail.anchoredPosition = curPoint;
            _trailRenderer.Clear();
        }
        var path = new Path(PathType.Linear, listTrailPoint.ToArray(), 10);
        // The getter and setter drive anchoredPosition, so the path's points are read in the
        // parent's anchored space. SetTarget links the tween to _rectTrail for DOTween's
        // target-based lookups.
        _tweener = DOTween.To(PathPlugin.Get(), () =>
        {
            return _rectTrail.anchoredPosition;
        }, x =>
        {
            _rectTrail.anchoredPosition = x;
        }, path, 2).SetTarget(_rectTrail);
        _tweener.SetEase(Ease.Linear);
        _tweener.onComplete += () =>
        {
            indexTrailPoint = nextIndex;
            StartTrailMove(false);
        };
    }
    
    private void OnEnable()
    {
        // Subscribed only while enabled. OnDisable also stops the trail, so a hidden marker keeps
        // no tween running.
        EventManager.ActionOnActorFind += ActionOnActorFind;
    }
    private void OnDisable()
    {
        CloseTrail();
        EventManager.ActionOnActorFind -= ActionOnActorFind;
    }
    /// <summary>
    /// Resets a reused marker for a level. Found is off, the tip is hidden, the trail is stopped
    /// and the fill is back at 0, so the next find animates from empty.
    /// </summary>
    public void Init(int levelID)
    {
        IsFind = false;
        LevelID = levelID;
        picTip.gameObject.SetActive(false);
        CloseTrail();
        picSelect.fillAmount = 0;
    }
    /// <summary>
    /// Work happens only on the first find, when SetFind returns true: the special icon flight,
    /// clearing the battle tip group if it pointed at this group, and adding one find for the local
    /// player at this level and group. Repeated taps do nothing.
    /// </summary>
    public void OnBtnClick()
    {
        if (SetFind())
        {
            if (isSpecial)
            {
                ShowFindAnimation();
            }
            if (GroupIndex == SingletonMono<GameManager>.Instance.ControllerManager.GetController<BattleController>().TipGroupIndex)
            {
                SingletonMono<GameManager>.Instance.ControllerManager.GetController<BattleController>().TipGroupIndex = -1;
            }
            SingletonMono<GameManager>.Instance.RoomManager.GetActorData(SingletonMono<GameManager>.Instance.PlayerInfo.ID).AddFindCount(1, LevelID, GroupIndex);
        }

       
    }

    /// <summary>
    /// Marks this marker found for a find reported for the local player with the same level and
    /// group. It calls only SetFind, so this path adds no find count and plays no icon flight.
    /// </summary>
    private void ActionOnActorFind(int actorID,int levelId,int groupIndex)
    {
        if (actorID!= SingletonMono<GameManager>.Instance.PlayerInfo.ID)
        {
            return;
        }
        if (levelId!=LevelID)
        {
            return;
        }
        if (groupIndex!= GroupIndex)
        {
            return;
        }
        SetFind();
    }
    /// <summary>
    /// Returns true only on the change from not found to found, so the sound and OnBtnClick's
    /// follow-up run once, whether the tap or the event comes first.
    /// </summary>
    private bool SetFind()
    {
        if (!IsFind)
        {
            SingleBase<SoundManager>.getInstance.PlaySound(SoundName.FindItem);
            IsFind = true;
            return true;
        }
        return false;
    }
    /// <summary>
    /// The hint shows the tip image and starts the looping trail. Being found later hides both
    /// through IsFind.
    /// </summary>
    public void ShowTip()
    {
        picTip.gameObject.SetActive(true);
        OpenTrail();
    }
    //寻找动画
    async void ShowFindAnimation()
    {
        // async void, so OnBtnClick does not wait for it. A temporary image under the battle view
        // starts at the marker's world position, rises 1 unit in 0.3 s, moves to the group's
        // bottom marker in 0.5 s, refreshes that marker and is destroyed.
        Image img = new GameObject("Image").AddComponent<Image>();
        img.transform.SetParent(SingleBase<UIManager>.getInstance.GetView<UIBattleView>().transform);
        img.transform.localScale = Vector3.one;
        img.transform.position = this.transform.position;
        // The sprite is set only after the atlas await, so the image moves without a sprite until
        // the load finishes.
        var spriteAtlas = await ResourcesManager.GetSpriteAtlas("AtlasPublic");
        img.sprite = spriteAtlas.GetSprite(SpecialIcon);
        img.transform.DOMove(transform.position + new Vector3(0, 1, 0), 0.3f).OnComplete(() =>
         {
             var target = SingletonMono<GameManager>.Instance.ControllerManager.GetController<BattleController>().GetBottomMarkItem(GroupIndex);
             img.transform.DOMove(target.transform.position, 0.5f).OnComplete(() =>
             {
                 target.RefreshSpecialItem();
                 Destroy(img.gameObject);
                 img = null;
             });
         });
    }
}
