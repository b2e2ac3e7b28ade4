/*
 * 当前桌子: 由 3_2 (桌子事件) 和 3_3 (玩家变化) 填写。
 */
public static class Desk
{
    public static Player[] Players = new Player[] {
        new Player { PlayerIndex = 0 }, new Player { PlayerIndex = 1 }, new Player { PlayerIndex = 2 } };

    public static byte DeskType;            //DeskType (Normal/Match), 与 UserScenesType 同值比较
    public static int Owner;                //桌主 uid
    public static int DeskPwd;              //桌子密码, 0 = 无
    public static byte MySiteId;            //自己的座位号

    public static byte GetMySiteID()
    {
        return MySiteId;
    }

    //座位号 -> 玩家序号: 0 自己, 1 下家, 2 上家
    public static byte GetPlayerIndexBySiteId(byte siteId)
    {
        return (byte)((siteId - MySiteId + 3) % 3);
    }
}
