/*
 * Owns the single SearchLevel of a search battle. The constructor looks up level data for the
 * room's chapter at its difficulty, picks a weighted random SearchType and starts loading the
 * prefab. StartLevel later shows and initialises that level, clicks reach it through
 * OnCheckSearch, and ReleaseLevelItem destroys it.
 */
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 关卡管理器
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class SearchLevelManager
{
    /// <summary>
    /// 当前关卡
    /// </summary>
    public SearchLevel CurLevel { get; private set; }

    /// <summary>
    /// 关卡根节点
    /// </summary>
    private Transform LevelRoot => SingletonMono<GameManager>.Instance.ControllerManager.GetController<BattleController>().LevelRoot;

    /// <summary>
    /// 关卡数据
    /// </summary>
    public SearchLevelDataItem LevelData { get; private set; }
    /// <summary>
    /// 查找类型
    /// </summary>
    public SearchType SearchType { get; private set; }

    StoryController storyController;
    public SearchLevelManager()
    {
        storyController = SingletonMono<GameManager>.Instance.ControllerManager.GetController<StoryController>();
        var chapterId = SingletonMono<GameManager>.Instance.RoomManager.ChapterID;
        LevelData = DataModuleManger.GetDataModule<SearchLevelDataModule>().GetData(chapterId, storyController.GetChapterDifficultLevel(chapterId));
        //随机搜索类型
        RandomSearchType();
        // LoadLevel is not awaited, so CurLevel stays null until the prefab has loaded;
        // StartLevel, OnCheckSearch and ReleaseLevelItem need it set.
        LoadLevel();
    }

    /// <summary>
    /// 加载关卡
    /// </summary>
    public async Task LoadLevel()
    {
        var LevelRoot = SingletonMono<GameManager>.Instance.ControllerManager.GetController<BattleController>().LevelRoot;
        // The prefab is named by the level data's PrefabName under Prefab/Level/SearchLevel/, and
        // it waits hidden under the UI root.
        CurLevel = GameObject.Instantiate(await ResourcesManager.Load<SearchLevel>(LevelData.DataTemp.PrefabName, "Prefab/Level/SearchLevel/", ".prefab"));
        CurLevel.transform.SetParent(SingleBase<UIManager>.getInstance.UIRoot);
        GameTool.InitTrans(CurLevel.transform);
        CurLevel.gameObject.SetActive(false);
    }

    /// <summary>
    /// 开始关卡
    /// </summary>
    public void StartLevel()
    {
        CurLevel.gameObject.SetActive(true);
        CurLevel.transform.SetParent(LevelRoot);
        // SearchType must already be chosen, because SearchLevel.Init reads it to decide how many
        // targets start active.
        CurLevel.Init(LevelData);
        SingletonMono<GameManager>.Instance.ControllerManager.GetController<BattleController>().OnChangeCurLevelItem();
    }

    void RandomSearchType()
    {
        // Keeps the key of the first entry from a weighted pick over
        // GameConfig.DicSearchTypeWeight.
        SearchType = GameTool.GetListByWeight(GameConfig.DicSearchTypeWeight, 1, true).First().Key;
    }

    /// <summary>
    /// 检查搜索
    /// </summary>
    /// <param name="groupIndex"></param>
    public void OnCheckSearch(int groupIndex)
    {
        CurLevel.OnCheckSearch(groupIndex);
    }

    /// <summary>
    /// 清除关卡
    /// </summary>
    public void ReleaseLevelItem()
    {
        GameObject.Destroy(CurLevel.gameObject);
        CurLevel = null;
    }
}
