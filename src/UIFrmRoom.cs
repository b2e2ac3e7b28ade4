/*
 * Room list window, registered as "roomList" (starts hidden). Scene: child Grid (parent of the
 * room buttons); inspector pre_RoomItem = a button prefab (collider) with a child Label (UILabel).
 * InitRoomList puts one button per room under Grid, named "room" + roomIndex; a click asks the
 * server to enter the room (2_11). When the server has seated the player (2_11 ret 1 opt 1) the
 * lobby windows hide and the table below shows; leaving the room (opt 2) shows the list again.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFrmRoom : UIWindows
{
    const float itemHeight = 60f;
    static UIFrmRoom Self;

    public GameObject pre_RoomItem;
    Transform grid;
    List<GameObject> items = new List<GameObject>();
    List<RoomType> rooms = new List<RoomType>();

    public override void OnAwake()
    {
        base.OnAwake();
        Self = this;
        grid = transform.FindChild("Grid");
        MessageLogic.event_DecodeMsg_2_11 += MessageLogic_event_DecodeMsg_2_11;
        SetVisible(false, false);
    }

    public static void InitRoomList(List<RoomType> roomList, Player p)
    {
        Clear();
        for (int i = 0; i < roomList.Count; i++)
        {
            RoomType r = roomList[i];
            GameObject item = (GameObject)Instantiate(Self.pre_RoomItem);
            item.name = "room" + r.roomIndex;
            item.transform.parent = Self.grid;
            item.transform.localPosition = new Vector3(0, -itemHeight * i, 0);
            string desc = r.name;
            if (r.LimitCoin.Count > 0)
            {
                desc += "  " + r.LimitCoin[0].limitMin + ConstString.CoinName[0];
            }
            item.transform.FindChild("Label").GetComponent<UILabel>().text = desc;
            UIEventListener.Get(item).onClick = Self.btnRoom_OnClick;
            Self.items.Add(item);
            Self.rooms.Add(r);
        }
    }

    public static void Clear()
    {
        foreach (GameObject item in Self.items)
        {
            Destroy(item);
        }
        Self.items.Clear();
        Self.rooms.Clear();
    }

    void btnRoom_OnClick(GameObject obj)
    {
        int i = items.IndexOf(obj);
        if (i >= 0)
        {
            MessageLogic.SendMsg_2_11((byte)MJCommData.RoomEvents.SC_EnterRoom, rooms[i].roomIndex, 0, 0, 0, 0);
        }
    }

    void MessageLogic_event_DecodeMsg_2_11(int ret, int opt, CurrRoomInfo roomInfo, string desc)
    {
        if (ret != 1)
        {
            if (!string.IsNullOrEmpty(desc))
            {
                HallMsgBox.ShowMsxBox(desc, null);
            }
        }
        else if (opt == 1)
        {
            UIHall.SetHallHidden();
        }
        else if (opt == 2)
        {
            SetWindowsVisible("roomList", true);
        }
    }
}
