/*
 * Holds one game session: its participants, level ids, round number and results. The constructor
 * charges PVE energy, InitBattle picks PVP levels and builds the BattleManager, StartGame begins a
 * round and opens the battle view, and BattleEnd dispatches to a PVE, PVP or search-level result
 * routine. PVP rounds rank actors by score and, while the player stays in the top two, eliminate
 * the others. ContinueGame rebuilds the BattleManager for the next round, and BattleRelease tears
 * the session down. DataSave writes the opt-in JSON snapshot and DataClear erases it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;

[JsonObject(MemberSerialization.OptIn)]
public class RoomManager
{
    [JsonProperty]
    public int RoomId { get; private set; }
    /// <summary>
    /// Not included in the opt-in JSON, and neither are ChapterID, ChapterGameId or StartGameTime.
    /// </summary>
    public GameType GameType { get; private set; }
    public int ChapterID { get; private set; }

    public int ChapterGameId { get; private set; }
    [JsonProperty]
    public BattleType BattleType { get; private set; }
    /// <summary>
    /// 题目Id
    /// </summary>
    [JsonProperty]
    public int[] LevelIdArray { get; private set; }
    /// <summary>
    /// 开始游戏时间
    /// </summary>
    public DateTime StartGameTime { get; private set; }
    /// <summary>
    /// 轮次
    /// </summary>
    [JsonProperty]
    public int RoundIndex { get; private set; }
    [JsonProperty]
    public BattleManager BattleManager;

    /// <summary>
    /// Keyed by actor id. PVP elimination removes entries, so it holds only the actors still in
    /// play.
    /// </summary>
    [JsonProperty]
    public Dictionary<int, ActorBattleData> DicActorBattleData = new Dictionary<int, ActorBattleData>();
    /// <summary>
    /// 本轮本局得分
    /// </summary>
    [JsonProperty]
    public Dictionary<int, int> DicRoundScore = new Dictionary<int, int>();
    /// <summary>
    /// StartGame fills it in dictionary order, ResultPVP sorts it by score, and GetSelfRank reads
    /// the player's position from it.
    /// </summary>
    [JsonProperty]
    public List<ActorBattleData> ListActorResult = new List<ActorBattleData>();
    /// <summary>
    /// A copy of ListActorResult taken just before ResultPVP sorts it, so it keeps the order from
    /// before that sort.
    /// </summary>
    [JsonProperty]
    public List<ActorBattleData> ListActorResultTemp = new List<ActorBattleData>();
    /// <summary>
    /// Ids removed by the last PVP result, lowest-placed first; not persisted.
    /// </summary>
    private List<int> listEliminateActor = new List<int>();

    /// <summary>
    /// Throws KeyNotFoundException when the player's id is not in DicActorBattleData, e.g. after
    /// BattleRelease.
    /// </summary>
    public ActorBattleData GetSelfActorData
    {
        get
        {
            return DicActorBattleData[GameManager.Instance.PlayerInfo.ID];
        }
    }

    public GameResult GameResult { get; private set; }

    public RoomManager(int roomId, int chapterId, int chapterGameId, GameType gameType, BattleType battleType, params int[] levelId)
    {
        RoomId = roomId;
        ChapterID = chapterId;
        ChapterGameId = chapterGameId;
        BattleType = battleType;
        LevelIdArray = levelId;

        GameType = gameType;

        RoundIndex = 0;

        DicRoundScore.Clear();

        // Energy is charged only for PVE: 1 by default, or the chapter game's EnergyUse for
        // FindLevel.
        if (battleType == BattleType.PVE)
        {
            int useEnergy = 1;// 默认体力消耗1
            if (gameType == GameType.FindLevel)
            {
                var chapterGame = DataModuleManger.GetDataModule<ChapterGameDataModule>().GetData(ChapterGameId);
                useEnergy = chapterGame.DataTemp.EnergyUse;
            }
            GameManager.Instance.PlayerInfo.CostRes((int)GameItemType.Energy, useEnergy);
        }
    }

    /// <summary>
    /// For PVP the level ids are replaced from MatchLevelDataModule using the player's rank index
    /// and the current array; then a new BattleManager is built and initialised for the game type.
    /// </summary>
    public async Task InitBattle()
    {
        if (BattleType == BattleType.PVP)
        {
            LevelIdArray = DataModuleManger.GetDataModule<MatchLevelDataModule>().GetLevelID(GameManager.Instance.PlayerInfo.RankIndex, 2, LevelIdArray);
        }

        BattleManager = new BattleManager();
        await BattleManager.Init(GameType);
    }

    public async void StartGame()
    {
        switch (BattleType)
        {
            case BattleType.PVE:
                if (GameType == GameType.FindLevel)
                {
                    SDKManager.LogEvent("Game_Story_Enter", $"{ChapterGameId}");
                }
                break;
            case BattleType.PVP:
                SDKManager.LogEvent("Game_PVP_Enter", "");
                break;
        }

        // The constructor leaves RoundIndex at 0, so the first round is 1 and DicRoundScore keys
        // start at 1.
        RoundIndex++;

        StartGameTime = DateTime.Now;

        // Scores are reset before ranking, so every actor starts the round with the same total.
        foreach (var item in DicActorBattleData)
        {
            item.Value.Reset();
        }

        ActorSort();

        ListActorResult.Clear();
        foreach (var item in GameManager.Instance.RoomManager.DicActorBattleData)
        {
            ListActorResult.Add(item.Value);
        }

        GameManager.Instance.ControllerManager.GetController<BattleController>().Register();
        // Erases any saved PVP snapshot when a round starts.
        DataClear();
        if (GameManager.Instance.RoomManager.BattleType == BattleType.PVP)
        {
            UIManager.getInstance.Close<UIMainView>();
        }
        // The battle view is fully open before the level starts.
        await UIManager.getInstance.Open<UIBattleView>();
        if (GameType == GameType.FindLevel)
        {
            BattleManager.LevelManager.StartLevel();
        }
        else if (GameType == GameType.SearchLevel)
        {
            BattleManager.SearchLevelManager.StartLevel();
        }

        GameManager.Instance.ControllerManager.GetController<BattleController>().RefreshUI();

        GameManager.Instance.InvokeOnStartBattle();

        IsBattleEnd = false;
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException if an actor with the same id is already in the room;
    /// AddActorBattleData behaves the same way.
    /// </summary>
    public void AddActor(ActorInfo actor)
    {
        DicActorBattleData.Add(actor.ID, new ActorBattleData(actor));
    }

    public void AddActorBattleData(ActorBattleData actor)
    {
        DicActorBattleData.Add(actor.ActorInfo.ID, actor);
    }

    /// <summary>
    /// Returns null for an unknown id instead of throwing.
    /// </summary>
    public ActorBattleData GetActorData(int actorId)
    {
        if (DicActorBattleData.TryGetValue(actorId, out ActorBattleData actorData))
        {
            return actorData;
        }
        return null;
    }

    public void TriggerActionOnSearchElement(int actorId, int groupIndex)
    {
        EventManager.TriggerActionOnSearchElement(actorId, groupIndex);
    }

    /// <summary>
    /// Orders a copy by ScoreTotal, highest first, and gives each actor its 1-based position as its
    /// rank. Ties compare equal and List.Sort is unstable, so tied actors get distinct ranks in no
    /// fixed order: scores of 50, 50 and 30 give ranks 1 and 2 to the two 50s in either order, and
    /// 3 to the 30.
    /// </summary>
    public void ActorSort()
    {
        List<ActorBattleData> sortedActors = new List<ActorBattleData>();
        foreach (var item in DicActorBattleData)
        {
            sortedActors.Add(item.Value);
        }
        sortedActors.Sort((a, b) =>
        {
            if (a.ScoreTotal > b.ScoreTotal)
            {
                return -1;
            }
            else if (a.ScoreTotal == b.ScoreTotal)
            {
                return 0;
            }
            return 1;
        });

        foreach (var item in DicActorBattleData)
        {
            item.Value.SetRank(sortedActors.IndexOf(item.Value) + 1);
        }

        EventManager.TriggerActionOnActorBattleRankChange();
    }

    /// <summary>
    /// The battle controller is always stopped and unregistered; with isResult false, no result is
    /// computed and IsBattleEnd keeps its value.
    /// </summary>
    public void BattleEnd(bool isResult)
    {
        GameManager.Instance.ControllerManager.GetController<BattleController>().BattleEnd();
        GameManager.Instance.ControllerManager.GetController<BattleController>().UnRegister();

        if (!isResult)
            return;

        // Search levels use one result routine whatever the battle type.
        switch (GameType)
        {
            case GameType.FindLevel:
                switch (GameManager.Instance.RoomManager.BattleType)
                {
                    case BattleType.PVE:
                        ResultPVE();
                        break;
                    case BattleType.PVP:
                        ResultPVP();
                        break;
                }
                break;
            case GameType.SearchLevel:
                ResultSearchGame();
                break;
        }
    }

    public bool IsBattleEnd { get; private set; }

    private void ResultPVP()
    {
        foreach (var item in DicActorBattleData)
        {
            // The reward is looked up by the rank ActorSort last assigned, not by the order from
            // the sort below.
            item.Value.RoundRewardScore = GameConfig.DicActorSortAddScore[item.Value.Rank];
        }

        // Records the player's round total under the current round number.
        DicRoundScore[RoundIndex] = DicActorBattleData[GameManager.Instance.PlayerInfo.ID].ScoreTotal;

        listEliminateActor.Clear();
        ListActorResultTemp.Clear();
        ListActorResultTemp.AddRange(ListActorResult);
        ListActorResult.Sort((a, b) =>
        {
            if (a.ScoreTotal > b.ScoreTotal)
            {
                return -1;
            }
            else if (a.ScoreTotal == b.ScoreTotal)
            {
                return 0;
            }
            return 1;
        });

        GameManager.Instance.ControllerManager.GetController<MatchEndController>().OnRoundEnd();

        // With four actors and the player second, the two lowest are removed and two remain for
        // the next round; with the player third, or with only two actors left, the battle ends.
        if (DicActorBattleData.Count > 2)
        {
            if (GetSelfRank <= 2)
            {
                EliminateActor();
                GameManager.Instance.InvokeOnEliminateActor(listEliminateActor);
            }
            else
            {
                IsBattleEnd = true;
            }
        }
        else
        {
            IsBattleEnd = true;
        }

        DataClear();
    }

    /// <summary>
    /// Completion is read before LevelComplete records this win, so SendReward pays out only on the
    /// first clear.
    /// </summary>
    private async void ResultPVE()
    {
        IsBattleEnd = true;
        var isComplete = GameManager.Instance.PlayerInfo.IsChapterGameIdComplete(GameManager.Instance.RoomManager.ChapterID, GameManager.Instance.RoomManager.ChapterGameId);
        GameManager.Instance.ControllerManager.GetController<LevelEndController>().IsComplete = isComplete;

        // A win requires finding every target of the level.
        if (GameManager.Instance.RoomManager.GetSelfActorData.FindCount == BattleManager.LevelManager.LevelFindTotal)
        {
            GameResult = GameResult.Win;
            GameManager.Instance.PlayerInfo.LevelComplete(GameManager.Instance.RoomManager.ChapterID, GameManager.Instance.RoomManager.ChapterGameId);
        }
        else
        {
            GameResult = GameResult.Lose;
        }

        // Rewards are granted only after the end view has opened.
        await UIManager.getInstance.Open<UILevelEndView>();
        SendReward(isComplete);
    }

    /// <summary>
    /// LastExp and LastLevelData are captured before a win adds experience, and CurLevelData and
    /// CurExp after it, so the end view can compare the two. The reward comes from the level data
    /// read before the experience is added.
    /// </summary>
    private async void ResultSearchGame()
    {
        IsBattleEnd = true;

        var storyController = GameManager.Instance.ControllerManager.GetController<StoryController>();

        var levelContro = GameManager.Instance.ControllerManager.GetController<SearchLevelEndController>();
        levelContro.LastExp = storyController.GetChapterDifficultExp(ChapterID);

        var levelData = DataModuleManger.GetDataModule<SearchLevelDataModule>().GetData(ChapterID, storyController.GetChapterDifficultLevel(ChapterID));

        levelContro.LastLevelData = levelData;

        GameResult = BattleManager.SearchLevelManager.CurLevel.GetResult;
        if (GameResult == GameResult.Win)
        {
            storyController.AddChapterDifficultExp(ChapterID, levelData.DataTemp.AddExp);
            SendReward(levelData);
        }

        levelContro.CurLevelData = DataModuleManger.GetDataModule<SearchLevelDataModule>().GetData(ChapterID, storyController.GetChapterDifficultLevel(ChapterID));

        levelContro.CurExp = storyController.GetChapterDifficultExp(ChapterID);

        await UIManager.getInstance.Open<UISearchLevelEndView>();
    }

    /// <summary>
    /// Each call removes the lowest entry of ListActorResult still in the dictionary, then recurses
    /// until two actors remain. With four actors, the first call removes fourth place, the next
    /// skips that id and removes third place, and the third call stops.
    /// </summary>
    private void EliminateActor()
    {
        if (DicActorBattleData.Count > 2)
        {
            for (int i = ListActorResult.Count - 1; i >= 0; i--)
            {
                if (DicActorBattleData.ContainsKey(ListActorResult[i].ActorInfo.ID))
                {
                    DicActorBattleData.Remove(ListActorResult[i].ActorInfo.ID);
                    listEliminateActor.Add(ListActorResult[i].ActorInfo.ID);
                    break;
                }
            }
            EliminateActor();
        }
    }

    /// <summary>
    /// Chapter rewards are paid only on a win for a chapter game that was not already complete.
    /// </summary>
    private void SendReward(bool isComplete)
    {
        if (GameResult == GameResult.Win && !isComplete)
        {
            var data = DataModuleManger.GetDataModule<ChapterGameDataModule>().GetData(GameManager.Instance.RoomManager.ChapterGameId);
            GameManager.Instance.PlayerInfo.AddResList(data.dicReward);
        }
    }

    private void SendReward(SearchLevelDataItem levelData)
    {
        if (GameResult == GameResult.Win)
        {
            GameManager.Instance.PlayerInfo.AddResList(levelData.GetReward());
        }
    }

    public void SetGameResult(GameResult gameResult)
    {
        GameResult = gameResult;
    }

    /// <summary>
    /// Keeps the actors, round index and round scores; only the BattleManager is replaced before
    /// StartGame begins the next round.
    /// </summary>
    public async void ContinueGame()
    {
        BattleManagerRelease(false, false);
        await InitBattle();
        StartGame();
    }

    /// <summary>
    /// Gives the player's 1-based position in ListActorResult; if the player is missing, it returns
    /// the list's count.
    /// </summary>
    public int GetSelfRank
    {
        get
        {
            for (int i = 0; i < ListActorResult.Count; i++)
            {
                if (ListActorResult[i].ActorInfo.ID == GameManager.Instance.PlayerInfo.ID)
                {
                    return i + 1;
                }
            }
            return ListActorResult.Count;
        }
    }

    /// <summary>
    /// Clears all participant data before exiting the battle. BattleManager must still be set,
    /// because BattleManagerRelease calls it before setting it to null.
    /// </summary>
    public void BattleRelease(bool isShowOpera,bool isExit)
    {
        ListActorResult.Clear();
        ListActorResultTemp.Clear();
        DicActorBattleData.Clear();
        BattleManagerRelease(isShowOpera, isExit);
    }

    private void BattleManagerRelease(bool isShowOpera, bool isExit)
    {
        BattleManager.BattleExit(isShowOpera, isExit);
        BattleManager = null;
    }

    /// <summary>
    /// Stores the opt-in JSON under the same PlayerPrefs key that DataClear overwrites with an
    /// empty string.
    /// </summary>
    public void DataSave()
    {
        PlayerPrefs.SetString("PVPGame", JsonConvert.SerializeObject(this));
    }

    public static void DataClear()
    {
        PlayerPrefs.SetString("PVPGame", string.Empty);
    }
}
