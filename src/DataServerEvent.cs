/// <summary>
/// Holds one server event record: its ids, its name, its start and end times as raw strings, and
/// its rewards. Parse fills every field from a JSONObject and rebuilds compList as a new Reward
/// array sized to the JSON list, with each entry filled by the nested Reward.Parse. The
/// five-argument constructor sets every field except compList, which stays null until Parse runs.
/// </summary>
public class DataServerEvent
{
    public string evtId;
    public string evtName;
    public string evtStartTime;
    public string evtEndTime;
    public string appId;
    public Reward[] compList;

    public DataServerEvent()
    {

    }

    public DataServerEvent(string appId, string evtId, string evtName, string evtStartTime, string evtEndTime)
    {
        this.appId = appId;
        this.evtId = evtId;
        this.evtName = evtName;
        this.evtStartTime = evtStartTime;
        this.evtEndTime = evtEndTime;
    }

    public void Parse(JSONObject json)
    {
        this.evtId = json["evtId"].str;
        this.evtName = json["evtName"].str;
        this.evtStartTime = json["evtStartTime"].str;
        this.evtEndTime = json["evtEndTime"].str;
        this.appId = json["appId"].str;

        var rewardList = json["compList"].list;
        this.compList = new Reward[rewardList.Count];
        for (var i = 0; i < rewardList.Count; i++)
        {
            this.compList[i] = new Reward();
            this.compList[i].Parse(rewardList[i]);
        }
    }

    public class Reward
    {
        public int compIdx;
        public int compCnt;
        public string compDesc;

        public Reward()
        {

        }

        public void Parse(JSONObject json)
        {
            // The JSON number is read from .n and the int cast truncates it, so 2.9 becomes 2.
            this.compIdx = (int)json["compIdx"].n;
            this.compCnt = (int)json["compCnt"].n;
            this.compDesc = json["compDesc"].str;
        }
    }
}
