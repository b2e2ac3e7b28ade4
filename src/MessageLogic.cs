/*
 * 登录与大厅/桌子消息 (cmd 1-3) 的解析和发送, 以静态事件通知界面。cmd 4 由 GameMsg 处理。
 * 帧: int32 长度(cmd+scmd+body) byte cmd byte scmd body; 小端; string = int16 字节数 + UTF-8; bool = byte。
 * 客户端 -> 服务器
 *   1_1  登录     string userid, string pwd(32位MD5), string extra, int sp, byte kick(1 = 踢掉另一连接)
 *   2_11 房间     byte evt(RoomEvents), int roomIndex, int a, byte b, byte c, int d
 *   2_21 比赛报名 int match_type, int bsIndex, int x     2_22 比赛查询/取消 int match_type, int bsIndex
 *   3_1  玩家事件 byte evt(PlayerEvent), int a, int b
 * 服务器 -> 客户端
 *   1_1  登录结果 int ret(1 成功 3 别处已登录 5 密码错), string desc; ret==1: int uid, string nick, long coin,
 *        int soundId, int serverTime(Unix 秒)
 *   1_10 登录奖励 byte type, int day, byte cointype, int val
 *   2_2  被踢(空)             2_20 断线重连(空, 在 3_2/3_3/4_60 之前)
 *   2_10 房间列表 byte n, n x (int roomIndex, string name, byte deskType, byte nLimit, nLimit x (long min, long max))
 *   2_11 房间结果 int ret(1 成功), int opt(1 进入 2 离开), int roomIndex, int coinType, string desc
 *   2_23 报名结果 byte opt, string desc, byte has, [比赛 同 2_40]
 *   2_30 低保     byte oper, byte state, long val
 *   2_40 比赛信息 int match_type, int bsIndex(比赛房间的 roomIndex), string matchName, int PlayerState,
 *        int matchState, int applyNum, int btime, int etime, int myJiFen, int myRanking, int MatchAllNum,
 *        string prizeDesc, int showBegin, int showEnd
 *   2_50 聊天     byte siteId, int uid, string text
 *   3_2  桌子事件 int type(DeskEnum), byte deskType, int owner, int deskPwd, byte mySiteId, string desc
 *   3_3  玩家变化 int type(1 进入, 2 离开, 3 状态; DeskPlayerChange), byte siteId, int uid, string nick, long coin, int soundId, byte state
 *   3_4  游戏状态 int state
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// p is null whenever ret is not 1, as Decode_1_1 raises it.
/// </summary>
public delegate void Event_Login(int ret, Player p, string desc);
/// <summary>
/// SendLogin raises (false, 1) when connecting fails and (true, 0) when it succeeds.
/// </summary>
public delegate void Event_ConnectResult(bool connected, int type);
public delegate void Event_BeginLogin();
/// <summary>
/// GetLocalUserInfo passes Result 2 with an empty nick when it finds a saved guest account.
/// </summary>
public delegate void Event_GetUserInfo_Finish(int Result, string userid, string pwd, string nick, int sp);
public delegate void Event_ClearGame();
public delegate void Event_Desk(int type, string desc);
public delegate void Event_GameState(int state);
public delegate void Event_Decode_1_10(byte type, int day, byte cointype, int val);
public delegate void Event_DecodeMsg_2_2();
public delegate void Event_DecodeMsg_2_10(List<RoomType> room);
/// <summary>
/// roomInfo is passed even on failure; only ret 1 with opt 1 stores it in Room.currRoomInfo.
/// </summary>
public delegate void Event_DecodeMsg_2_11(int ret, int opt, CurrRoomInfo roomInfo, string desc);
public delegate void Event_DecodeMsg_2_20();
/// <summary>
/// match is null when the 2_23 reply carries no match record.
/// </summary>
public delegate void Event_DecodeMsg_2_23(GameMatchInfo match, byte opt, string desc);
public delegate void Event_DecodeMsg_2_30(byte oper, byte state, long val);
/// <summary>
/// Raised only through ChangeDeskColor; no network message raises it.
/// </summary>
public delegate void Event_ChangeDeskColor(byte type, int index);

//登录后的账号, 给网页客服用
public class MyGameInfoType
{
    /// <summary>
    /// Set from the login reply, not from the request.
    /// </summary>
    public int uid;
    public string pwd = string.Empty;       //登录时输入的密码(明文或32位MD5)
}

public static class MessageLogic
{
    /// <summary>
    /// Every event is static and raised only after a null check, so raising one with no handlers
    /// does nothing.
    /// </summary>
    public static event Event_Login event_Login;
    /// <summary>
    /// Raised with 1 and the local player after a successful 1_1 reply, just after event_Login.
    /// </summary>
    public static event Event_LoginGame event_LoginGame;
    public static event Event_ConnectResult event_ConnectResult;
    public static event Event_BeginLogin event_BeginLogin;
    public static event Event_GetUserInfo_Finish event_GetUserInfo_Finish;
    public static event Event_Socket_Close event_Socket_Close;
    public static event Event_ClearGame event_ClearGame;
    public static event Event_Desk event_Desk;
    public static event Event_Player_Change event_DeskPlayerChangeInfo;
    public static event Event_MatchInfo event_AddMatinfo;
    public static event Event_GameState event_GameState;
    /// <summary>
    /// Raised for every message DealMessage handles, known or not, after the case for it has run.
    /// </summary>
    public static event Event_MessageArrivaled event_MessageArrivaled;
    public static event Event_SetSound event_SetSound;
    public static event Event_ChangeDeskColor event_ChangeDeskColor;
    public static event Event_MoreChat event_MoreChat;
    public static event Event_Score event_ShowScore;
    public static event Event_Decode_1_10 event_Decode_1_10;
    public static event Event_DecodeMsg_2_2 event_DecodeMsg_2_2;
    public static event Event_DecodeMsg_2_10 event_DecodeMsg_2_10;
    public static event Event_DecodeMsg_2_11 event_DecodeMsg_2_11;
    public static event Event_DecodeMsg_2_20 event_DecodeMsg_2_20;
    public static event Event_DecodeMsg_2_23 event_DecodeMsg_2_23;
    public static event Event_DecodeMsg_2_30 event_DecodeMsg_2_30;

    /// <summary>
    /// OnSocketClose resets it to 0, but only from the logged-in state.
    /// </summary>
    public static int m_LoginState = 0;             //0 未登录, 100 登录失败, 1 已登录
    public static bool IsKick = false;              //玩家选择了踢掉别处的登录
    /// <summary>
    /// Set to 8 by OnGameSuanFen on match desks and back to 0 by OnGameStart.
    /// </summary>
    public static int G_SuanFenOverState = 0;       //8 = 比赛桌一局算分结束, 回到准备时自动准备
    public static bool IsHidden_InputPanel = false; //隐藏充值和个人信息按钮(渠道设置, 这里不隐藏)
    public static bool IsHidden_AwardPanel = false; //隐藏领奖按钮
    public static MyGameInfoType MyGameInfo = new MyGameInfoType();

    /// <summary>
    /// Server seconds at the moment Time_Server was last set; serverTimeAt holds Time.time then.
    /// </summary>
    static int serverTime;
    static float serverTimeAt;
    //服务器时间(Unix 秒), 登录时取得, 之后随本地时间走
    public static int Time_Server
    {
        // Adds the whole seconds since then: set to 1000 at Time.time 5.0, read at 7.9, it gives
        // 1002.
        get { return serverTime + (int)(Time.time - serverTimeAt); }
        set { serverTime = value; serverTimeAt = Time.time; }
    }

    //上一次登录的参数, 踢号重登和断线重登用
    static string lastUserid = string.Empty;
    /// <summary>
    /// Either plain text or an already hashed 32-character value; SendLogin decides which when it
    /// sends.
    /// </summary>
    static string lastPwd = string.Empty;
    static string lastExtra = string.Empty;
    static int lastSp;

    //启动时: 本地有保存的游客账号就通知登录窗口填上
    public static void GetLocalUserInfo()
    {
        string uid = string.Empty;
        string pwd = string.Empty;
        int sp = 0;
        // Raises nothing unless a saved account exists with a non-empty uid.
        if (GameSDK.GetPlayerInfo(GameConfig.GameId, ref uid, ref pwd, ref sp) && uid != string.Empty)
        {
            if (event_GetUserInfo_Finish != null) event_GetUserInfo_Finish(2, uid, pwd, string.Empty, sp);
        }
    }

    //登录*****************************************************
    public static void Login_server(string userid, string pwd)
    {
        Login_server_sp(userid, pwd, string.Empty, GameConfig.GameCurrSP);
    }

    public static void Login_server_sp(string userid, string pwd, string extra, int sp)
    {
        // Each new login clears IsKick and stores its arguments for a later kick relogin.
        IsKick = false;
        lastUserid = userid;
        lastPwd = pwd;
        lastExtra = extra;
        lastSp = sp;
        SendLogin(0);
    }

    //踢号重登: 延时后用上次的账号带 kick=1 重新登录
    public static void Start_SendReLogin(float delay)
    {
        // The coroutine runs on MessageManage.Self, which must stay active for the delay to
        // finish.
        MessageManage.Self.StartCoroutine(IEReLogin(delay));
    }

    static IEnumerator IEReLogin(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Resends the stored account with kick 1.
        SendLogin(1);
    }

    static void SendLogin(byte kick)
    {
        // On a failed connect nothing is sent and only event_ConnectResult(false, 1) fires.
        if (!MessageManage.Connect(GameConfig.ServerHost, GameConfig.ServerPort))
        {
            if (event_ConnectResult != null) event_ConnectResult(false, 1);
            return;
        }
        if (event_ConnectResult != null) event_ConnectResult(true, 0);
        if (event_BeginLogin != null) event_BeginLogin();

        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 1, 1);
        msg.WriteDate(lastUserid);
        // A password of exactly 32 characters is sent as is; anything else is MD5-hashed first.
        msg.WriteDate(lastPwd.Length == 32 ? lastPwd : MessageDate.JalrevexPwdMd5(lastPwd));
        msg.WriteDate(lastExtra);
        msg.WriteDate(lastSp);
        msg.WriteDate(kick);
        MessageManage.SendMessage(msg);
    }

    //发送*****************************************************
    public static void SendMsg_2_11(byte evt, int roomIndex, int a, byte b, byte c, int d)
    {
        // Written in parameter order: byte evt, int roomIndex, int a, byte b, byte c, int d.
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 2, 11);
        msg.WriteDate(evt);
        msg.WriteDate(roomIndex);
        msg.WriteDate(a);
        msg.WriteDate(b);
        msg.WriteDate(c);
        msg.WriteDate(d);
        MessageManage.SendMessage(msg);
    }

    public static void SendMsg_2_21(int match_type, int bsIndex, int x)
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 2, 21);
        msg.WriteDate(match_type);
        msg.WriteDate(bsIndex);
        msg.WriteDate(x);
        MessageManage.SendMessage(msg);
    }

    public static void SendMsg_2_22(int match_type, int bsIndex)
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 2, 22);
        msg.WriteDate(match_type);
        msg.WriteDate(bsIndex);
        MessageManage.SendMessage(msg);
    }

    public static void SendMsg_3_1(byte evt, int a, int b)
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 3, 1);
        msg.WriteDate(evt);
        msg.WriteDate(a);
        msg.WriteDate(b);
        MessageManage.SendMessage(msg);
    }

    //接收: MessageManage.Update 每帧调用************************
    public static void DealMessage(MessageDate msg)
    {
        // Folds cmd and scmd into cmd*100+scmd, so 2_11 becomes 211; codes stay distinct only
        // while scmd is below 100.
        switch (msg.MessageCmd * 100 + msg.MessageSCmd)
        {
            case 101: Decode_1_1(msg); break;
            case 110:
                // C# evaluates arguments left to right, matching the wire order byte, int, byte,
                // int.
                if (event_Decode_1_10 != null) event_Decode_1_10(msg.ReadByte(), msg.ReadInt32(), msg.ReadByte(), msg.ReadInt32());
                break;
            case 202:
                if (event_DecodeMsg_2_2 != null) event_DecodeMsg_2_2();
                break;
            case 210: Decode_2_10(msg); break;
            case 211: Decode_2_11(msg); break;
            case 220:
                // Marks the local player as reconnecting; OnGameStart clears it.
                Desk.Players[0].IsReConnect = true;
                if (event_DecodeMsg_2_20 != null) event_DecodeMsg_2_20();
                break;
            case 223:
                {
                    byte opt = msg.ReadByte();
                    string desc = msg.ReadString();
                    GameMatchInfo match = null;
                    // A non-zero flag byte means a full match record follows; with 0, match stays
                    // null and the list is unchanged.
                    if (msg.ReadByte() != 0)
                    {
                        match = ReadMatch(msg);
                        GameMatchs.AddMatch(match);
                    }
                    if (event_DecodeMsg_2_23 != null) event_DecodeMsg_2_23(match, opt, desc);
                }
                break;
            case 230:
                if (event_DecodeMsg_2_30 != null) event_DecodeMsg_2_30(msg.ReadByte(), msg.ReadByte(), msg.ReadInt64());
                break;
            case 240:
                {
                    GameMatchInfo match = ReadMatch(msg);
                    GameMatchs.AddMatch(match);
                    if (event_AddMatinfo != null) event_AddMatinfo(match);
                }
                break;
            case 250:
                {
                    byte siteId = msg.ReadByte();
                    int uid = msg.ReadInt32();
                    string text = msg.ReadString();
                    // The sender's seat becomes a player index relative to the local seat.
                    if (event_MoreChat != null) event_MoreChat(1, 0, Desk.GetPlayerIndexBySiteId(siteId), 0, uid, text);
                }
                break;
            case 302: Decode_3_2(msg); break;
            case 303: Decode_3_3(msg); break;
            case 304:
                if (event_GameState != null) event_GameState(msg.ReadInt32());
                break;
        }
        // Fires after the switch, so its handlers get a message whose read position has already
        // moved past what the case read.
        if (event_MessageArrivaled != null) event_MessageArrivaled(msg);
    }

    static void Decode_1_1(MessageDate msg)
    {
        int ret = msg.ReadInt32();
        string desc = msg.ReadString();
        // Any ret other than 1 is a failure: the state becomes 100 and event_Login gets a null
        // player.
        if (ret != 1)
        {
            m_LoginState = 100;
            if (event_Login != null) event_Login(ret, null, desc);
            return;
        }
        Player p = Desk.Players[0];
        p.Uid = msg.ReadInt32();
        p.Nick = msg.ReadString();
        p.m_Coin0 = msg.ReadInt64();
        p.SoundID = msg.ReadInt32();
        // Anchors the server's Unix seconds to the current Time.time.
        Time_Server = msg.ReadInt32();
        MyGameInfo.uid = p.Uid;
        // Keeps the password as it was given to the login call, plain or hashed.
        MyGameInfo.pwd = lastPwd;
        m_LoginState = (int)MJCommData.LoginState.LOS_Logined;
        if (event_Login != null) event_Login(ret, p, desc);
        if (event_LoginGame != null) event_LoginGame(1, p);
    }

    static void Decode_2_10(MessageDate msg)
    {
        List<RoomType> rooms = new List<RoomType>();
        // The room count and each room's limit count are single bytes, so at most 255 of each.
        int n = msg.ReadByte();
        for (int i = 0; i < n; i++)
        {
            RoomType r = new RoomType();
            r.roomIndex = msg.ReadInt32();
            r.name = msg.ReadString();
            r.deskType = msg.ReadByte();
            int nLimit = msg.ReadByte();
            for (int j = 0; j < nLimit; j++)
            {
                RoomCoinLimit l = new RoomCoinLimit();
                l.limitMin = msg.ReadInt64();
                l.limitMax = msg.ReadInt64();
                r.LimitCoin.Add(l);
            }
            rooms.Add(r);
        }
        // The decoded list replaces Room.Rooms as a whole.
        Room.Rooms = rooms;
        if (event_DecodeMsg_2_10 != null) event_DecodeMsg_2_10(rooms);
    }

    static void Decode_2_11(MessageDate msg)
    {
        int ret = msg.ReadInt32();
        int opt = msg.ReadInt32();
        CurrRoomInfo info = new CurrRoomInfo();
        info.roomIndex = msg.ReadInt32();
        info.coinType = msg.ReadInt32();
        string desc = msg.ReadString();
        // Only a successful entry updates the current room; leaving does not clear
        // Room.currRoomInfo.
        if (ret == 1 && opt == 1)
        {
            Room.currRoomInfo = info;
            // A room missing from Room.Rooms leaves Desk.DeskType unchanged.
            RoomType r = Room.GetRoomTypeByRoomIndex(info.roomIndex);
            if (r != null)
            {
                Desk.DeskType = r.deskType;
            }
        }
        if (event_DecodeMsg_2_11 != null) event_DecodeMsg_2_11(ret, opt, info, desc);
    }

    static GameMatchInfo ReadMatch(MessageDate msg)
    {
        // Field order must match 2_40; 2_23 reuses it for its match part.
        GameMatchInfo m = new GameMatchInfo();
        m.match_type = msg.ReadInt32();
        m.bsIndex = msg.ReadInt32();
        m.matchName = msg.ReadString();
        m.PlayerState = msg.ReadInt32();
        m.matchState = msg.ReadInt32();
        m.applyNum = msg.ReadInt32();
        m.btime = msg.ReadInt32();
        m.etime = msg.ReadInt32();
        m.myJiFen = msg.ReadInt32();
        m.myRanking = msg.ReadInt32();
        m.MatchAllNum = msg.ReadInt32();
        m.prizeDesc = msg.ReadString();
        m.showBegin = msg.ReadInt32();
        m.showEnd = msg.ReadInt32();
        return m;
    }

    static void Decode_3_2(MessageDate msg)
    {
        int type = msg.ReadInt32();
        // Desk fields are overwritten before the event, so handlers read the new values from Desk.
        Desk.DeskType = msg.ReadByte();
        Desk.Owner = msg.ReadInt32();
        Desk.DeskPwd = msg.ReadInt32();
        Desk.MySiteId = msg.ReadByte();
        string desc = msg.ReadString();
        // Runs after MySiteId is set: with MySiteId 1, seat 1 goes to slot 0, seat 2 to slot 1 and
        // seat 0 to slot 2.
        for (byte i = 0; i < 3; i++)
        {
            Desk.Players[Desk.GetPlayerIndexBySiteId(i)].Siteid = i;
        }
        if (event_Desk != null) event_Desk(type, desc);
    }

    static void Decode_3_3(MessageDate msg)
    {
        int type = msg.ReadInt32();
        byte siteId = msg.ReadByte();
        // The slot is computed from the MySiteId stored by the latest 3_2.
        byte index = Desk.GetPlayerIndexBySiteId(siteId);
        Player p = Desk.Players[index];
        p.PlayerIndex = index;
        p.Siteid = siteId;
        p.Uid = msg.ReadInt32();
        p.Nick = msg.ReadString();
        p.m_Coin0 = msg.ReadInt64();
        p.SoundID = msg.ReadInt32();
        p.State = msg.ReadByte();
        // All fields are read first, so the message is consumed either way; another player's leave
        // then clears uid, nick and state, while slot 0 keeps them.
        if (type == (int)DeskPlayerChange.Leave && index != 0)
        {
            //别人离开: 座位空了
            p.Uid = 0;
            p.Nick = string.Empty;
            p.State = (byte)MJCommData.MJ_PlayerState.MPS_Init;
        }
        if (event_DeskPlayerChangeInfo != null) event_DeskPlayerChangeInfo(p, type);
    }

    //连接断开 (MessageManage 发现; type 2 = 网络断开)
    public static void OnSocketClose(int type)
    {
        // A close before login finishes raises no events.
        if (m_LoginState != (int)MJCommData.LoginState.LOS_Logined)
        {
            return; //登录前的断开(登录失败后服务器关连接)不用提示
        }
        // Login state, match list and game are reset before event_Socket_Close, so its handlers
        // see them already cleared.
        m_LoginState = 0;
        GameMatchs.Matchs.Clear();
        if (event_ClearGame != null) event_ClearGame();
        if (event_Socket_Close != null) event_Socket_Close(type);
    }

    //设置窗口调用*********************************************
    public static void SetSound(int type, bool on, float value)
    {
        if (event_SetSound != null) event_SetSound(type, on, value);
    }

    public static void ChangeDeskColor(byte type, int index)
    {
        if (event_ChangeDeskColor != null) event_ChangeDeskColor(type, index);
    }

    //牌局*****************************************************
    public static void OnGameStart()
    {
        // A new hand clears the auto-ready state and the reconnect mark set by 2_20.
        G_SuanFenOverState = 0;
        Desk.Players[0].IsReConnect = false;
    }

    public static void OnGameSuanFen()
    {
        // Only match desks get state 8; on other desks it keeps its value.
        if (Desk.DeskType == DeskType.Match)
        {
            G_SuanFenOverState = 8;
        }
    }

    //0 = 普通桌, 显示准备按钮; 1 = 比赛桌, 比赛自动继续
    public static int OnGameOver()
    {
        // Compares the byte Desk.DeskType with DeskType.Match, which is 2.
        return Desk.DeskType == DeskType.Match ? 1 : 0;
    }

    public static void OnShowScore(bool show)
    {
        if (event_ShowScore != null) event_ShowScore(show);
    }
}
