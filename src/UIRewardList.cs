/*
 * Shows each dictionary entry as a card under root, reusing cards by position and hiding the
 * extras. Refresh hides every card first, then walks the dictionary in enumeration order. It loads
 * the prefab only when it needs more cards than exist. A newer Refresh makes an older one stop at
 * its load.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// 奖励列表：在一个节点下用 UIItemShopGiftReward 逐个显示“物品图标 + 数量”，条目复用，多余的隐藏。
/// </summary>
public class UIRewardList
{
    private readonly Transform root;
    private readonly List<UIItemShopGiftReward> listItem = new List<UIItemShopGiftReward>();
    /// <summary>
    /// 每次刷新加一，加载期间又刷新时旧的刷新放弃
    /// </summary>
    private int version;

    public UIRewardList(Transform root)
    {
        this.root = root;
    }

    public async Task Refresh(Dictionary<int, int> dicReward)
    {
        // The version captured here is compared after the await. A higher current value means a
        // later call has taken over.
        int myVersion = ++version;
        for (int i = 0; i < listItem.Count; i++)
        {
            listItem[i].gameObject.SetActive(false);
        }
        // A null dictionary leaves every card hidden.
        if (dicReward == null)
        {
            return;
        }
        int index = 0;
        foreach (var kvp in dicReward)
        {
            if (index >= listItem.Count)
            {
                var prefab = await ResourcesManager.Load<UIItemShopGiftReward>("UIItemShopGiftReward", "Prefab/UI/Item/");
                // If the call is superseded or the load failed, it stops. Cards filled so far stay
                // visible and the remaining ones stay hidden.
                if (myVersion != version || prefab == null)
                {
                    return;
                }
                var item = ResourcesManager.Instantiate(prefab, root);
                item.transform.InitTrans();
                listItem.Add(item);
            }
            listItem[index].gameObject.SetActive(true);
            listItem[index].RefreshItem(kvp.Key, kvp.Value);
            index++;
        }
    }
}
