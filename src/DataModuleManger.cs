/*
 * Loads table data and registers data modules. RegisterDataModule finds every LocalBean subclass
 * in the loaded assemblies and loads a TextAsset for each one in sequence through Addressables. It
 * then registers a fixed list of modules. Modules are stored by their GetName value, and
 * GetDataModule looks them up by the full type name. Registering under an existing name
 * unregisters the old module first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using LocalModels;

using UnityEngine;
using UnityEngine.AddressableAssets;

public class DataModuleManger : SingleBase<DataModuleManger>
{
    private Dictionary<string, IDataModuleBase> dmDic = new Dictionary<string, IDataModuleBase>();
    /// <summary>
    /// Replaced with a new instance on every RegisterDataModule call.
    /// </summary>
    public static LocalModelManager localModelManager = null;
    /// <summary>
    /// Counts the table types found, set before any asset loads.
    /// </summary>
    public static int DataTotal = 0;

    protected Dictionary<string, TextAsset> dicData = new Dictionary<string, TextAsset>();

    /// <summary>
    /// Throws KeyNotFoundException for a name not loaded by RegisterDataModule.
    /// </summary>
    public TextAsset GetTextAssetData(string name)
    {
        return dicData[name];
    }

    public async Task RegisterDataModule()
    {
        localModelManager = new LocalModelManager();

        Assembly[] assemblys = AppDomain.CurrentDomain.GetAssemblies();

        List<Type> dataTypes = new List<Type>();

        Type baseType = typeof(LocalBean);

        //声明数据配置类是本地类对象
        foreach (var assembly in assemblys)
        {
            // IsSubclassOf excludes LocalBean itself but includes indirect subclasses.
            dataTypes.AddRange(assembly.GetTypes().Where(o => o.IsSubclassOf(baseType)).ToArray());
        }

        DataTotal = dataTypes.Count;

        SingletonMono<GameManager>.Instance.UiLoadingView.Loading();

        int loadCount = 0;

        foreach (var dataType in dataTypes)
        {
            // Each load is awaited before the next one starts. Entries are keyed by the short type
            // name, so two types with the same name in different namespaces share one key and the
            // last one loaded wins.
            dicData[dataType.Name] = await Addressables.LoadAssetAsync<TextAsset>("Assets/ResourcesTemp/Pack/ExcelData/" + dataType.Name + ".bytes").Task;

            loadCount++;
        }

        Register(new RangeDataModule());
        Register(new RewardPoolDataModule());
        Register(new ChaptersDataModule());
        Register(new ChapterGameDataModule());
        Register(new LevelDataModule());
        Register(new OperaDataModule());
        Register(new ItemDataModule());
        Register(new ShopDataModule());
        Register(new PackageDataModule());
        Register(new RobotBehaverDataModule());
        Register(new RobotDataModule());
        Register(new MatchRobotDataModule());
        Register(new MatchLevelDataModule());
        Register(new LevelPoolDataModule());
        Register(new RankDataModule());
        Register(new RankRewardDataModule());
        Register(new SegmentDataModule());
        Register(new HeadDataModule());
        Register(new CompetitionSeasonDataModule());
        Register(new SearchLevelDataModule());
        Register(new SearchElementDataModule());
        Register(new ShopDataModule());

        Register(new NewUserGuideDataModule());
        Register(new NewUserGuideListDataModule());

        //预加载资源
        Register(new PreLoadModule());
    }

    /// <summary>
    /// An existing module under the same name is unregistered before the new one replaces it and
    /// runs OnRegister.
    /// </summary>
    private void Register(IDataModuleBase dataModule)
    {
        if (dmDic.ContainsKey(dataModule.GetName()) && dmDic[dataModule.GetName()] != null)
        {
            dmDic[dataModule.GetName()].OnUnregister();
        }

        dmDic[dataModule.GetName()] = dataModule;
        dataModule.OnRegister();
    }

    public void Unregister(IDataModuleBase dm)
    {
        if (dmDic.ContainsKey(dm.GetName()))
        {
            if (dmDic[dm.GetName()] != null)
            {
                dmDic[dm.GetName()].OnUnregister();
            }

            dmDic.Remove(dm.GetName());
        }
    }

    public void ClearAll()
    {
        foreach (var item in dmDic)
        {
            if (item.Value != null)
            {
                item.Value.OnUnregister();
            }
        }

        dmDic.Clear();
    }

    //获取对应对象的数据模块
    public static T GetDataModule<T>() where T : IDataModuleBase
    {
        // typeof(T).ToString() is the namespace-qualified name, so lookup succeeds only when the
        // module's GetName returns that same string. Otherwise it returns null.
        String getName = typeof(T).ToString();

        if (DataModuleManger.getInstance.dmDic.ContainsKey(getName))
        {
            return (T)DataModuleManger.getInstance.dmDic[getName];
        }

        return default(T);
    }
}
