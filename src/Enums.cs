// 游戏公共枚举(值与服务器约定一致)
public static class MJCommData
{
    /// <summary>
    /// Values must match the server's numbers; state bytes other than 0 and 18 have no member here.
    /// </summary>
    public enum MJ_PlayerState { MPS_Init = 0, MPS_Playing = 18 }
    public enum UserScenesType { USTYPE_FreeScenes = 0, USTYPE_RoomScenes = 1 }
    public enum PlayerEvent { PUE_SitDown = 1, PUE_StandUp = 2 }
    public enum RoomEvents { SC_EnterRoom = 1, SC_BeginQuitMj = 2 }
    public enum LoginState { LOS_Logined = 1 }
}

/// <summary>
/// GAME_LOGIN is 1, the same number MessageLogic passes first to event_LoginGame.
/// </summary>
public enum LOGINRESULTS { GAME_LOGIN = 1 }

// 桌子类型 (Desk.DeskType 为 byte)
public static class DeskType
{
    /// <summary>
    /// Byte constants compare with the byte Desk.DeskType without a cast; value 1 has no name here.
    /// </summary>
    public const byte Normal = 0;
    public const byte Match = 2;
}

// 桌子事件
public enum DeskEnum { Zhunbei = 1, Full = 2, StartGame = 3, Checkout = 4 }

// 桌上玩家变化
public enum DeskPlayerChange { Leave = 2, State = 3 }

// 重连时等待的操作
public enum WAITING_FOR { OPER = 1, CHUPAI = 2 }

// 倒计时类型
public enum DaojishiType { CHUPAI = 2 }

// 操作语音名 (ToString() 即声音文件名的一部分)
public enum FTT { 接, 碰, 杠, 明王, 三小, 红中, 癞子杠, 点炮, 自摸 }
