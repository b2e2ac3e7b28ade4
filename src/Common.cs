//处理游戏的信息
public delegate void Event_MoreChat(int type, int type2, int siteIndex, int frmId, int uid, string msg);
public delegate void Event_MatchInfo(GameMatchInfo matchinfo);
public delegate void Event_MatchState(int bs_type, int bs_index, int bs_state);



public delegate void ExeFunction();



/// <summary>
/// Callback for a finished WWW load that passes an integer result code and an untyped object along
/// with the request itself.
/// </summary>
public delegate void Event_WWW_LoadFinish(int ret, object obj, UnityEngine.WWW www);

/// <summary>
/// Unlike Event_WWW_LoadFinish, this passes only the request, with no result code or extra object.
/// </summary>
public delegate void DownLoadCallBack(UnityEngine.WWW www);


//玩家进入桌子的通知事件(没有玩家)
public delegate void Event_NewPlayer_EnterDesk(Player p);


//玩家信息改变的通知事件， 更通用的摆放
public delegate void Event_PlayerChange(Player p, int type, long ovalue, long nvalue, string nick);



//玩家离开桌子的通知事件
public delegate void Event_Player_ExitDesk(Player p);




//游戏开始的通知事件
public delegate void Event_OnStart();

public delegate void Event_OnUpdate();

//游戏巨牌奖励 number为奖励num
public delegate void Event_Prize(int type, int num);


//开始发牌通知
public delegate void Event_SHow();


public delegate void Event_Score(bool boo);

//玩家状态改变
public delegate void Event_Player_Change(Player p, int type);

public delegate void Event_MessageArrivaled(MessageDate msg);

/// <summary>
/// Passes only an integer type, with no player or message.
/// </summary>
public delegate void Event_Socket_Close(int type);

/// <summary>
/// Pairs an integer result with the player it concerns.
/// </summary>
public delegate void Event_LoginGame(int ret, Player p);



//声音设置的时间 bool 是否开启，value 是音量
public delegate void Event_SetSound(int type, bool On_Off, float value);

public delegate void LoadImgFinish(GameAwards award);

/// <summary>
/// Static, so its field is shared program-wide and needs no instance.
/// </summary>
public  static class GameInfo
{

	/// <summary>
	/// A long, so amounts beyond the int range fit; as a static field it reads 0 until assigned.
	/// </summary>
	public static long DiBaoMoney;

}
