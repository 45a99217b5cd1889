/*
 * Hands out one shared instance of each configuration-table model and creates it lazily on first
 * request. Every getter follows the same pattern: if its private field is still null, it
 * constructs the model, stores it in that field and returns it, so later calls on the same manager
 * get the same object. Constructing a model also constructs its ModelImpl through a field
 * initializer, so no table wrapper is built until some caller asks for it. The cache lives in
 * instance fields, so two LocalModelManager objects keep separate sets of models.
 */
using LocalModels.Model;
using UnityEngine;
//本地数据管理器
namespace LocalModels
{
	/// <summary>
	/// Holds no state other than the cached model references, so creating a manager allocates
	/// nothing beyond these fields, which start out null.
	/// </summary>
	public class LocalModelManager
	{
		/// <summary>
		/// Each field below starts null and is set by its matching getter the first time that
		/// getter runs. Nothing in this class clears or replaces a field afterwards, so a model
		/// lives as long as the manager.
		/// </summary>
		private Item_ItemModel Item_ItemModelInstance;
		private NewUserGuide_ItemModel NewUserGuide_ItemModelInstance;
		private NewUserGuideList_ItemModel NewUserGuideList_ItemModelInstance;
		private Robot_ItemModel Robot_ItemModelInstance;
		private Head_ItemModel Head_ItemModelInstance;
		private SearchLevel_ItemModel SearchLevel_ItemModelInstance;
		private Shop_ItemModel Shop_ItemModelInstance;
		private Segment_ItemModel Segment_ItemModelInstance;
		private MatchLevel_ItemModel MatchLevel_ItemModelInstance;
		private LevelPool_ItemModel LevelPool_ItemModelInstance;
		private RankReward_ItemModel RankReward_ItemModelInstance;
		private Chapters_ItemModel Chapters_ItemModelInstance;
		private ChapterGame_ItemModel ChapterGame_ItemModelInstance;
		private Rank_ItemModel Rank_ItemModelInstance;
		private Range_ItemModel Range_ItemModelInstance;
		/// <summary>
		/// Follows the same lazy rule as the other fields, although its type name ends in
		/// LevelInfoModel rather than ItemModel.
		/// </summary>
		private PreLoad_LevelInfoModel PreLoad_LevelInfoModelInstance;
		private Opera_ItemModel Opera_ItemModelInstance;
		private MatchRobot_ItemModel MatchRobot_ItemModelInstance;
		private SearchElement_ItemModel SearchElement_ItemModelInstance;
		private Sign_ItemModel Sign_ItemModelInstance;
		private RewardPool_ItemModel RewardPool_ItemModelInstance;
		/// <summary>
		/// Cached model for the shop image table. It is separate from Shop_ItemModelInstance, so
		/// the two shop tables are wrapped by different objects.
		/// </summary>
		private Shop_ShopImageModel Shop_ShopImageModelInstance;
		private CompetitionSeason_ItemModel CompetitionSeason_ItemModelInstance;
		private RobotBehaver_ItemModel RobotBehaver_ItemModelInstance;
		private Level_ItemModel Level_ItemModelInstance;
		private Package_ItemModel Package_ItemModelInstance;

		/// <summary>
		/// Returns the cached item model and constructs it on the first call. Two calls return the
		/// same reference, and only the first one pays for building Item_ItemModelImpl.
		/// </summary>
		public Item_ItemModel GetItem_ItemModelInstance()
		{
			// The null test is what makes creation lazy. Without it, every call would build a
			// fresh model and impl, and callers would no longer share one instance.
			if (Item_ItemModelInstance == null)
			{
				Item_ItemModelInstance = new Item_ItemModel();
			}
			// Never null here, because the branch above has assigned the field if it was empty.
			return Item_ItemModelInstance;
		}

		public NewUserGuide_ItemModel GetNewUserGuide_ItemModelInstance()
		{
			if (NewUserGuide_ItemModelInstance == null)
			{
				NewUserGuide_ItemModelInstance = new NewUserGuide_ItemModel();
			}
			return NewUserGuide_ItemModelInstance;
		}

		public NewUserGuideList_ItemModel GetNewUserGuideList_ItemModelInstance()
		{
			if (NewUserGuideList_ItemModelInstance == null)
			{
				NewUserGuideList_ItemModelInstance = new NewUserGuideList_ItemModel();
			}
			return NewUserGuideList_ItemModelInstance;
		}

		public Robot_ItemModel GetRobot_ItemModelInstance()
		{
			if (Robot_ItemModelInstance == null)
			{
				Robot_ItemModelInstance = new Robot_ItemModel();
			}
			return Robot_ItemModelInstance;
		}

		public Head_ItemModel GetHead_ItemModelInstance()
		{
			if (Head_ItemModelInstance == null)
			{
				Head_ItemModelInstance = new Head_ItemModel();
			}
			return Head_ItemModelInstance;
		}

		public SearchLevel_ItemModel GetSearchLevel_ItemModelInstance()
		{
			if (SearchLevel_ItemModelInstance == null)
			{
				SearchLevel_ItemModelInstance = new SearchLevel_ItemModel();
			}
			return SearchLevel_ItemModelInstance;
		}

		public Shop_ItemModel GetShop_ItemModelInstance()
		{
			if (Shop_ItemModelInstance == null)
			{
				Shop_ItemModelInstance = new Shop_ItemModel();
			}
			return Shop_ItemModelInstance;
		}

		public Segment_ItemModel GetSegment_ItemModelInstance()
		{
			if (Segment_ItemModelInstance == null)
			{
				Segment_ItemModelInstance = new Segment_ItemModel();
			}
			return Segment_ItemModelInstance;
		}

		public MatchLevel_ItemModel GetMatchLevel_ItemModelInstance()
		{
			if (MatchLevel_ItemModelInstance == null)
			{
				MatchLevel_ItemModelInstance = new MatchLevel_ItemModel();
			}
			return MatchLevel_ItemModelInstance;
		}

		/// <summary>
		/// Builds LevelPool_ItemModel on the first call. Its impl reports each bean's LevelPool
		/// field, not an ID, as the key.
		/// </summary>
		public LevelPool_ItemModel GetLevelPool_ItemModelInstance()
		{
			if (LevelPool_ItemModelInstance == null)
			{
				LevelPool_ItemModelInstance = new LevelPool_ItemModel();
			}
			return LevelPool_ItemModelInstance;
		}

		public RankReward_ItemModel GetRankReward_ItemModelInstance()
		{
			if (RankReward_ItemModelInstance == null)
			{
				RankReward_ItemModelInstance = new RankReward_ItemModel();
			}
			return RankReward_ItemModelInstance;
		}

		public Chapters_ItemModel GetChapters_ItemModelInstance()
		{
			if (Chapters_ItemModelInstance == null)
			{
				Chapters_ItemModelInstance = new Chapters_ItemModel();
			}
			return Chapters_ItemModelInstance;
		}

		public ChapterGame_ItemModel GetChapterGame_ItemModelInstance()
		{
			if (ChapterGame_ItemModelInstance == null)
			{
				ChapterGame_ItemModelInstance = new ChapterGame_ItemModel();
			}
			return ChapterGame_ItemModelInstance;
		}

		/// <summary>
		/// Lazily creates Rank_ItemModel. Its impl uses the lowercase id field as the bean key.
		/// </summary>
		public Rank_ItemModel GetRank_ItemModelInstance()
		{
			if (Rank_ItemModelInstance == null)
			{
				Rank_ItemModelInstance = new Rank_ItemModel();
			}
			return Rank_ItemModelInstance;
		}

		public Range_ItemModel GetRange_ItemModelInstance()
		{
			if (Range_ItemModelInstance == null)
			{
				Range_ItemModelInstance = new Range_ItemModel();
			}
			return Range_ItemModelInstance;
		}

		/// <summary>
		/// The first call constructs PreLoad_LevelInfoModel and its impl, and later calls reuse the
		/// cached object.
		/// </summary>
		public PreLoad_LevelInfoModel GetPreLoad_LevelInfoModelInstance()
		{
			if (PreLoad_LevelInfoModelInstance == null)
			{
				PreLoad_LevelInfoModelInstance = new PreLoad_LevelInfoModel();
			}
			return PreLoad_LevelInfoModelInstance;
		}

		public Opera_ItemModel GetOpera_ItemModelInstance()
		{
			if (Opera_ItemModelInstance == null)
			{
				Opera_ItemModelInstance = new Opera_ItemModel();
			}
			return Opera_ItemModelInstance;
		}

		public MatchRobot_ItemModel GetMatchRobot_ItemModelInstance()
		{
			if (MatchRobot_ItemModelInstance == null)
			{
				MatchRobot_ItemModelInstance = new MatchRobot_ItemModel();
			}
			return MatchRobot_ItemModelInstance;
		}

		public SearchElement_ItemModel GetSearchElement_ItemModelInstance()
		{
			if (SearchElement_ItemModelInstance == null)
			{
				SearchElement_ItemModelInstance = new SearchElement_ItemModel();
			}
			return SearchElement_ItemModelInstance;
		}

		public Sign_ItemModel GetSign_ItemModelInstance()
		{
			if (Sign_ItemModelInstance == null)
			{
				Sign_ItemModelInstance = new Sign_ItemModel();
			}
			return Sign_ItemModelInstance;
		}

		public RewardPool_ItemModel GetRewardPool_ItemModelInstance()
		{
			if (RewardPool_ItemModelInstance == null)
			{
				RewardPool_ItemModelInstance = new RewardPool_ItemModel();
			}
			return RewardPool_ItemModelInstance;
		}

		public Shop_ShopImageModel GetShop_ShopImageModelInstance()
		{
			if (Shop_ShopImageModelInstance == null)
			{
				Shop_ShopImageModelInstance = new Shop_ShopImageModel();
			}
			return Shop_ShopImageModelInstance;
		}

		public CompetitionSeason_ItemModel GetCompetitionSeason_ItemModelInstance()
		{
			if (CompetitionSeason_ItemModelInstance == null)
			{
				CompetitionSeason_ItemModelInstance = new CompetitionSeason_ItemModel();
			}
			return CompetitionSeason_ItemModelInstance;
		}

		public RobotBehaver_ItemModel GetRobotBehaver_ItemModelInstance()
		{
			if (RobotBehaver_ItemModelInstance == null)
			{
				RobotBehaver_ItemModelInstance = new RobotBehaver_ItemModel();
			}
			return RobotBehaver_ItemModelInstance;
		}

		/// <summary>
		/// Lazily builds Level_ItemModel, whose impl uses each bean's ID as its key.
		/// </summary>
		public Level_ItemModel GetLevel_ItemModelInstance()
		{
			if (Level_ItemModelInstance == null)
			{
				Level_ItemModelInstance = new Level_ItemModel();
			}
			return Level_ItemModelInstance;
		}

		/// <summary>
		/// The last of the getters. Like the others, it returns the stored Package_ItemModel once
		/// one exists and builds it only when the field is null.
		/// </summary>
		public Package_ItemModel GetPackage_ItemModelInstance()
		{
			if (Package_ItemModelInstance == null)
			{
				Package_ItemModelInstance = new Package_ItemModel();
			}
			return Package_ItemModelInstance;
		}
	}
}
