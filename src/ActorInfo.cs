/*
 * Holds a character's id, nickname, icon sprite name, equipped head id and unlocked head ids, and
 * only the [JsonProperty] members take part in JSON serialization. InitHead reads the head table
 * from HeadDataModule, unlocks the default heads and sets Icon from the equipped head. ChangeHead
 * later switches heads, but only among unlocked ones. Name and head changes are announced through
 * the two events, which carry the new name or the new head image string.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// 角色数据类
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class ActorInfo : IActorInfo
{
    /// <summary>
    /// 角色ID
    /// </summary>
    [JsonProperty] public int ID { get; protected set; }

    /// <summary>
    /// 角色昵称
    /// </summary>
    [JsonProperty] public string Name { get; protected set; }

    /// <summary>
    /// 头像的Sprite
    /// </summary>
    [JsonProperty] public string Icon { get; protected set; }

    /// <summary>
    /// Id of the head in use. InitHead and ChangeHead resolve it through HeadDataModule to get the
    /// image string stored in Icon.
    /// </summary>
    [JsonProperty] public int EquipHeadId { get; protected set; }

    /// <summary>
    /// 可使用的头像
    /// </summary>
    [JsonProperty] public List<int> ListUnlockHead = new List<int>();

    public event System.Action<string> ActionOnHeadCHange;
    public event System.Action<string> ActionOnNameCHange;

    public ActorInfo(int id, string name, string icon)
    {
        ID = id;
        Name = name;
        Icon = icon;
    }

    /// <summary>
    /// This constructor leaves Icon unset. InitHead fills it from EquipHeadId.
    /// </summary>
    public ActorInfo(int id, string name, int headId)
    {
        ID = id;
        Name = name;
        EquipHeadId = headId;
    }

    public ActorInfo() { }

    /// <summary>
    /// EquipHeadId must be an id that HeadDataModule.GetData can return, because the null result
    /// for an unknown id is dereferenced directly.
    /// </summary>
    public void InitHead()
    {
        HeadDataModule headDataModule = DataModuleManger.GetDataModule<HeadDataModule>();
        HeadDataItem[] allData = headDataModule.GetDataAll();
        for (int i = 0; i < allData.Length; i++)
        {
            if (allData[i].DataTemp.IsUnlockDefault == (int)CommonBool.True)
            {
                UnlockHead(allData[i].DataTemp.ID);
            }
        }
        SetIcon(headDataModule.GetData(EquipHeadId).DataTemp.HeadImage);
    }

    /// <summary>
    /// 设置头像
    /// </summary>
    /// <param name="icon"></param>
    public void SetIcon(string icon)
    {
        Icon = icon;
    }

    /// <summary>
    /// 修改昵称
    /// </summary>
    /// <param name="name"></param>
    public void SetName(string name)
    {
        // Unlike SetIcon, this raises a change event, so listeners hear about name changes but not
        // about direct icon sets.
        Name = name;
        ActionOnNameCHange?.Invoke(name);
    }

    /// <summary>
    /// 解锁头像
    /// </summary>
    public void UnlockHead(int id)
    {
        // Keeps ListUnlockHead free of duplicates, so InitHead can run more than once without
        // repeating ids.
        if (!ListUnlockHead.Contains(id))
        {
            ListUnlockHead.Add(id);
        }
    }

    public void ChangeHead(int id)
    {
        // Re-equipping the current head and choosing a locked head both return without changing
        // state or firing ActionOnHeadCHange.
        if (EquipHeadId == id)
            return;
        if (!ListUnlockHead.Contains(id))
            return;
        EquipHeadId = id;
        this.SetIcon(DataModuleManger.GetDataModule<HeadDataModule>().GetData(id).DataTemp.HeadImage);
        ActionOnHeadCHange?.Invoke(DataModuleManger.GetDataModule<HeadDataModule>().GetData(id).DataTemp.HeadImage);
    }
}
