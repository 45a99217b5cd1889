/*
 * Base for the bottom-bar target display in the search game. RefreshItem loads the SearchElement
 * row for a group index, and subclasses render that row as an image or a name. Close shrinks the
 * slot to zero and hides it. It then shows the next target from the current search level if one
 * remains, checks for game end and turns off the battle view's group mask.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIBottomSearchBase : UIBase
{
    protected SearchElementDataItem _searchElementDataItem;

    public int SearchElementGroupIndex { get; private set; }

    
    /// <summary>
    /// 刷新属性 要找的 图标
    /// </summary>
    /// <param name="groupIndex"></param>
    public virtual void RefreshItem(int groupIndex)
    {
        SearchElementGroupIndex = groupIndex;
        _searchElementDataItem = DataModuleManger.GetDataModule<SearchElementDataModule>().GetData(groupIndex);
    }

    private void Show(int groupIndex)
    {
        RefreshItem(groupIndex);
        transform.gameObject.SetActive(true);
        // Starts at scale zero so the 0.5 s tween grows it to full size.
        transform.localScale = Vector3.zero;

        transform.DOScale(1, 0.5f);
    }

    public void Close()
    {
      
        // The later steps run only when the shrink tween completes.
        transform.DOScale(0, 0.5f).OnComplete(() =>
        {
            transform.gameObject.SetActive(false);
            int nextIndex =  SingletonMono<GameManager>.Instance.RoomManager.BattleManager.SearchLevelManager.CurLevel.GetCurSearch(); //在successful里已经赋值了下一个寻物 的index
            // -1 means no target remains, so the slot stays hidden, but the end check and mask
            // reset still run.
            if(nextIndex > -1)
                Show(nextIndex);
            //检查游戏是否完成了
            SingletonMono<GameManager>.Instance.RoomManager.BattleManager.SearchLevelManager.CurLevel.OnCheckGameEnd();
            //关闭mask
            SingleBase<UIManager>.getInstance.GetView<UIBattleView>().ShowGroupMask(false);
        });
    }
}
