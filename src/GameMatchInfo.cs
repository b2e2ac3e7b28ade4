/*
 * 比赛信息(2_40, 2_23)。比赛的 bsIndex 是它的比赛房间的 roomIndex。
 */
using System.Collections.Generic;

/// <summary>
/// One match as decoded from 2_40 or from the match part of 2_23; MessageLogic.ReadMatch fills the
/// fields in wire order.
/// </summary>
public class GameMatchInfo
{
    public int match_type;
    public int bsIndex;                     //比赛房间的 roomIndex
    public string matchName;
    public int PlayerState;                 //0 未报名 1 已报名 其他 比赛中
    public int matchState;                  //<3 未开赛
    public int applyNum;                    //报名人数
    public int btime;                       //开赛时间(服务器秒)
    public int etime;                       //结束时间
    public int myJiFen;                     //积分
    public int myRanking;                   //名次
    public int MatchAllNum;                 //参赛人数
    public string prizeDesc;                //奖品说明
    public int showBegin;                   //显示时间段
    public int showEnd;

    /// <summary>
    /// Inclusive window: with showBegin 100 and showEnd 200, both 100 and 200 return true.
    /// </summary>
    public bool IsShowMatch(int time)
    {
        return showBegin <= time && time <= showEnd;
    }

    public string GetAllPrizeDesc()
    {
        return prizeDesc;
    }
}

/// <summary>
/// Shared list of known matches; MessageLogic adds to it on 2_40 and 2_23 and clears it when a
/// logged-in connection closes.
/// </summary>
public static class GameMatchs
{
    public static List<GameMatchInfo> Matchs = new List<GameMatchInfo>();

    //同一比赛(match_type, bsIndex)的新信息替换旧的
    public static void AddMatch(GameMatchInfo info)
    {
        // Removing first keeps at most one entry per (match_type, bsIndex), and the new entry goes
        // to the end.
        Matchs.RemoveAll(m => m.match_type == info.match_type && m.bsIndex == info.bsIndex);
        Matchs.Add(info);
    }

    public static GameMatchInfo GetCurrRoomMatch()
    {
        if (Room.currRoomInfo == null)
        {
            return null;
        }
        // Returns the first entry whose bsIndex equals the current roomIndex, or null when none
        // does.
        return Matchs.Find(m => m.bsIndex == Room.currRoomInfo.roomIndex);
    }
}
