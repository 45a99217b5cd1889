/*
 * Keeps the player's rank, a reward refresh time and a reward dictionary, all three persisted
 * through opt-in JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
public class RankingManager
{
    [JsonProperty]
    public int Rank { get; private set; }
    [JsonProperty]
    public int RefreshRewardTime { get; private set; }
    [JsonProperty]
    public Dictionary<int, int> DicReward = new Dictionary<int, int>();

    /// <summary>
    /// Returns a fresh instance when nothing is saved or when the saved JSON cannot be parsed.
    /// </summary>
    public static RankingManager Deserialize()
    {
        string dataJson = PlayerPrefsTools.GetData("RankingDataJson", "");
        if (string.IsNullOrEmpty(dataJson))
        {
            return new RankingManager();
        }
        else
        {
            try
            {
                return JsonConvert.DeserializeObject<RankingManager>(dataJson);
            }
            catch
            {
                return new RankingManager();
            }
        }
    }
}
