/*
 * 桌上的一个玩家。Desk.Players[PlayerIndex]: 0 自己, 1 下家, 2 上家。
 */
public class Player
{
    public byte Siteid;                     //座位号 0..2
    public byte State;                      //MJCommData.MJ_PlayerState
    public int Uid;                         //用户id, 0 = 空座
    public byte PlayerIndex;                //0 自己 1 下家 2 上家
    public bool IsReConnect;                //断线重连(2_20)后到下局开始前为 true
    public int SoundID;                     //语音编号
    public long m_Coin0;                    //金币
    public string Nick = string.Empty;      //昵称
}
