/*
 * Prompt shown before a level starts. On each Open it counts the special marks of the first level
 * item, fills the description, and shows one icon per mark. The icons are cloned from a hidden
 * template and kept for later opens. The start button closes the view first, then starts the
 * level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 关卡开始前的特殊线索提示：列出第一张图里特殊线索的图标，点击开始后关闭并开始关卡
/// （LevelManager.YieldStartLevel，计时从这时开始）。
/// </summary>
public class UISpecialCluesPromptView : UIBase
{
    [UIItem("lblDes")] private Text lblDes;
    [UIItem("GroupClue")] private Transform groupClue;
    /// <summary>
    /// 线索图标模板，按线索数量复制
    /// </summary>
    [UIItem("picClueIcon")] private Image picClueIcon;
    [UIItem("btnStart")] private Button btnStart;

    private List<Image> listIcon = new List<Image>();

    protected override void InitView()
    {
        base.InitView();
        // The template stays hidden; the clones made from it are turned on one by one below.
        picClueIcon.gameObject.SetActive(false);
        GameTool.SetBtnFunc(btnStart, OnBtnStartClick);
    }

    protected override void Open(params object[] values)
    {
        base.Open(values);
        RefreshClues();
    }

    private async void RefreshClues()
    {
        // Icons from an earlier open are hidden first, so showing fewer clues this time leaves the
        // extras hidden.
        for (int i = 0; i < listIcon.Count; i++)
        {
            listIcon[i].gameObject.SetActive(false);
        }
        var levelManager = SingletonMono<GameManager>.Instance.RoomManager.BattleManager.LevelManager;
        // Only ListLevelItem[0] is read, so at least one level item must exist.
        var specialMarks = levelManager.ListLevelItem[0].GetSpecialFindMarkArray();
        // The text is set before the await, so the count shows while the atlas loads.
        lblDes.text = string.Format("这张图里藏着{0}个特殊线索，找到它们吧！", specialMarks.Count);
        var atlas = await ResourcesManager.GetSpriteAtlas("AtlasPublic");
        for (int i = 0; i < specialMarks.Count; i++)
        {
            if (i >= listIcon.Count)
            {
                var icon = ResourcesManager.Instantiate(picClueIcon, groupClue);
                icon.transform.InitTrans();
                listIcon.Add(icon);
            }
            listIcon[i].gameObject.SetActive(true);
            listIcon[i].sprite = atlas.GetSprite(specialMarks[i].SpecialIcon);
        }
    }

    private void OnBtnStartClick()
    {
        // The view closes even when RoomManager or BattleManager is missing; only the level start
        // is skipped.
        SingleBase<UIManager>.getInstance.Close<UISpecialCluesPromptView>();
        var roomManager = SingletonMono<GameManager>.Instance.RoomManager;
        if (roomManager != null && roomManager.BattleManager != null)
        {
            roomManager.BattleManager.LevelManager.YieldStartLevel();
        }
    }
}
