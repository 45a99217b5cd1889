/*
 * One hidden-object entry in a search level. It caches its picture and button children in Awake
 * and reports clicks on its group index to the local player's actor data. When marked found, it
 * hides itself and sends a flying copy to the matching bottom search slot.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SearchElement : MonoBehaviour
{
    private Image picItem;
    private Button btnClick;
    
    [SerializeField]
    [Header("图标")]
    private string ItemIcon;
    [SerializeField]
    private int groupIndex;
    [SerializeField]
    private SearchGrade searchGrade;
    
    private bool isFind;
    
    /// <summary>
    /// SearchLevel sets this from 1 upward in its searchItems order and compares it to tell
    /// elements of one group apart.
    /// </summary>
    public int ItemId { get; private set; }
    public int GroupIndex { get { return groupIndex; } }
    public SearchGrade SearchGrade { get { return searchGrade; } }
    public RectTransform RectTransform { get; private set; }

    private void Awake()
    {
        InitView();
    }

    private void InitView()
    {
        picItem = this.transform.FindObj<Image>("picItem");
        btnClick = this.transform.FindObj<Button>("btnClick");
        RectTransform = this.transform.GetComponent<RectTransform>();
        btnClick.onClick.AddListener(OnBtnClick);
    }

    public void SetItemId(int id)
    {
        ItemId = id;
    }

    public int LevelId { get; private set; }

    public bool IsFind
    {
        get { return isFind; }
        // Only a true value triggers the find animation, so Init's reset to false plays nothing.
        private set
        {
            isFind = value;
            if (isFind)
            {
                ShowFindAnimation();
            }
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="levelId"></param>
    public void Init(int levelId)
    {
        LevelId = levelId;
        transform.localScale = Vector3.one;
        IsFind = false;
    }

    /// <summary>
    /// 找到该物品
    /// </summary>
    public bool OnFind()
    {
        // Returns false for an element already found, so the sound and animation play at most once
        // per Init.
        if (IsFind)
        {
            return false;
        }
        SingleBase<SoundManager>.getInstance.PlaySound(SoundName.FindItem, false);
        IsFind = true;
        return true;
    }

    void ShowFindAnimation()
    {
        // The clone takes over the visuals while the original is hidden. It moves under the battle
        // view keeping its world position, rises 1 world unit in 0.3 s, then flies for 0.5 s to
        // the bottom slot of the same group. That slot is closed before the clone is destroyed.
        GameObject temp = GameObject.Instantiate(transform.gameObject);
        temp.transform.SetParent(transform.parent);
        temp.transform.localScale = Vector3.one;
        temp.transform.position = transform.position;
        transform.gameObject.SetActive(false);
        temp.transform.SetParent(SingleBase<UIManager>.getInstance.GetView<UIBattleView>().transform);
        temp.transform.DOMove(transform.position + Vector3.up * 1, 0.3f).OnComplete(() => {
            var target = SingletonMono<GameManager>.Instance.ControllerManager.GetController<BattleController>().GetBottomSearch(GroupIndex);
            temp.transform.DOMove(target.transform.position, 0.5f).OnComplete(() => {
                target.Close();
                GameObject.Destroy(temp);
                temp = null;
            });
        });
    }

    public void OnBtnClick()
    {
        SingletonMono<GameManager>.Instance.RoomManager.GetSelfActorData.OnAddSearchElement(groupIndex);
    }

    public void OnShow(bool isShow)
    {
        gameObject.SetActive(isShow);
    }
}
