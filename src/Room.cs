/*
 * 房间列表(2_10)和当前房间(2_11)。
 */
using System.Collections.Generic;

public class RoomCoinLimit
{
    /// <summary>
    /// One range per coin type, kept in the same order as RoomType.LimitCoin.
    /// </summary>
    public long limitMin;
    public long limitMax;
}

public class RoomType
{
    public int roomIndex;
    public string name;
    public byte deskType;                   //DeskType
    public List<RoomCoinLimit> LimitCoin = new List<RoomCoinLimit>();   //按币种
}

public class CurrRoomInfo
{
    public int roomIndex;
    public int coinType;                    //LimitCoin 的下标
}

public static class Room
{
    public static CurrRoomInfo currRoomInfo;    //进入房间后才有
    public static List<RoomType> Rooms = new List<RoomType>();

    /// <summary>
    /// A linear search that returns the first room with that index. It returns null when no room
    /// matches, for example before the room list has been filled.
    /// </summary>
    public static RoomType GetRoomTypeByRoomIndex(int roomIndex)
    {
        foreach (RoomType r in Rooms)
        {
            if (r.roomIndex == roomIndex)
            {
                return r;
            }
        }
        return null;
    }
}
