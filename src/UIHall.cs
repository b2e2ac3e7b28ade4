/*
 * Root controller of the lobby scene. Awake publishes the instance through static_UIHall. Start
 * copies the inspector references into static fields for code without an instance, subscribes to
 * the network events and opens the Login window. Handlers turn server events into UI: message
 * boxes for login results, disconnects, signup replies and 2_30 notices; the room list on 2_10;
 * match widgets on new match info, which also start a 30-second CheckMatch poll. Clear stops that
 * poll and empties the match and room lists.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UIHall : MonoBehaviour
{
    static public GameObject static_pre_MatchWidget = null;
    public GameObject pre_MatchWidget;

    public Transform hallRoot;
    static public Transform static_hallRoot;

    public Transform hallCenter;
    static public Transform static_hallCenter;

    public Camera hallUICamera;
    static public Camera static_hallUICamera;

    static public UIHall static_UIHall;

    /// <summary>
    /// Set once 2_2 arrives; it suppresses the box for a later type-2 socket close, so only the 2_2
    /// message is shown.
    /// </summary>
    static bool IsRecv2_2 = false;

    void Awake()
    {
        GameString.Init();
        static_UIHall = this;
    }

    // Use this for initialization
    void Start()
    {
        MessageLogic.event_Login += MessageLogic_event_Login;
        MessageLogic.event_LoginGame += MessageLogic_event_LoginGame;
        MessageLogic.event_ConnectResult += MessageLogic_event_ConnectResult;
        MessageLogic.event_DecodeMsg_2_30 += MessageLogic_event_DecodeMsg_2_30;
        MessageLogic.event_DecodeMsg_2_10 += MessageLogic_event_DecodeMsg_2_10;
        MessageLogic.event_DecodeMsg_2_23 += MessageLogic_event_DecodeMsg_2_23;
        MessageLogic.event_DecodeMsg_2_2 += MessageLogic_event_DecodeMsg_2_2;
        MessageLogic.event_DeskPlayerChangeInfo += MessageLogic_event_DeskPlayerChangeInfo;
        MessageLogic.event_AddMatinfo += MessageLogic_event_AddMatinfo;
        MessageLogic.event_ClearGame += MessageLogic_event_ClearGame;
        MessageLogic.event_Socket_Close += new Event_Socket_Close(MessageLogic_event_Socket_Close);

        static_pre_MatchWidget = pre_MatchWidget;

        static_hallUICamera = hallUICamera;
        static_hallRoot = hallRoot;
        static_hallCenter = hallCenter;

        UIWindows.SetWindowsVisible("Login", true);
        Award.mon = this;
    }

    void MessageLogic_event_Socket_Close(int type)
    {
        // On a type-2 close, Android offers ReStartGame or exit; other platforms show a notice
        // whose callback exits.
        if (type == 2 && !IsRecv2_2)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                HallMsgBox.ShowMsxBox(ConstString.Constring.strLoginTip14, ReStartGame, GameSDK.ExitApp);
            }
            else
            {
                uiMsgbox(ConstString.Constring.strLoginTip11, GameSDK.ExitApp);
            }
        }
    }

    public static void ReStartGame()
    {
        // 断线后重新连接, 先清桌(重连会重建牌桌), 再用上次的账号登录(带踢号, 服务器可能还留着旧连接)
        GameRun.Self.G_Init();
        MessageLogic.Start_SendReLogin(0f);
    }

    void MessageLogic_event_DecodeMsg_2_2()
    {
        IsRecv2_2 = true;
        uiMsgbox(ConstString.Constring.strLoginTip12, GameSDK.ExitApp);
    }

    void MessageLogic_event_DecodeMsg_2_23(GameMatchInfo match, byte opt, string desc)
    {
        if (match == null)
        {
            uiMsgbox(desc, null);
        }
        else
        {
            // opt 1 is a signup reply: match_type 2 opens the tips window with the match and other
            // types get a plain success box; any other opt shows the cancel box.
            if (opt == 1)
            {
                if (match.match_type == 2)
                {
                    UIFrmMatchTips1.self.ShowTips(match);
                }
                else
                {
                    uiMsgbox(ConstString.Constring.strBaoMingChengGong, null);
                }
            }
            else
            {
                uiMsgbox(ConstString.Constring.strQuXiaoBaoMingChengGong, null);
            }
        }

    }

    void MessageLogic_event_ClearGame()
    {
        Clear();
    }

    void MessageLogic_event_LoginGame(int ret, Player p)
    {
        if (ret == 1)
        {
            UIWindows.SetWindowsVisible("Login", false);
            StartCoroutine(Award.askAwardXml());
        }
    }

    void MessageLogic_event_AddMatinfo(GameMatchInfo matchinfo)
    {
        if (matchinfo != null)
        {           
            // Only matches IsShowMatch accepts at the current server time get a widget. The first
            // such match starts CheckMatch at once and then every 30 seconds; the IsInvoking check
            // keeps later matches from stacking another timer.
            if (matchinfo.IsShowMatch(MessageLogic.Time_Server))
            {
                if (!IsInvoking("CheckMatch"))
                {
                    InvokeRepeating("CheckMatch", 0, 30);
                }
                UIFrmMatch.AddMatinfo(pre_MatchWidget, matchinfo);
            }
        }
    }

    void MessageLogic_event_DeskPlayerChangeInfo(Player p, int type)
    {
        if (p.PlayerIndex == 0) //自己
        {
        }
    }

    void MessageLogic_event_DecodeMsg_2_10(List<RoomType> room)
    {
        //服务器返回游戏房间列表
        uiSetRoomInfo(room);

        // While reconnecting the room data is still loaded, but the window stays closed.
        if (!Desk.Players[0].IsReConnect)
        {
            UIWindows.SetWindowsVisible("roomList", true);
        }
    }

    
    void MessageLogic_event_DecodeMsg_2_30(byte oper, byte state, long val)
    {
        // Only oper 1 shows anything. State 0 puts val in place of every '*', e.g. val 500
        // replaces each asterisk with 500. States other than 0, 2 and 3 show nothing.
        if (oper == 1)
        {
            if (state == 0)
            {
                uiMsgbox(ConstString.Constring.strDiBaoTip1.Replace("*", val.ToString()), null);
            }
            else if (state == 3)
            {
                uiMsgbox(ConstString.Constring.strDiBaoTip2, null);
            }
            else if (state == 2)
            {
                uiMsgbox(ConstString.Constring.strDiBaoTip3, null);
            }
        }
    }


    void MessageLogic_event_ConnectResult(bool connected, int type)
    {
        // Failures of type 1 and 2 show the same text; other types and successful connects show
        // nothing.
        if (!connected && type == 1)
        {
            uiMsgbox(ConstString.Constring.strLoginTip1, null);
        }

        if (!connected && type == 2)
        {
            uiMsgbox(ConstString.Constring.strLoginTip1, null);
        }
    }


    void MessageLogic_event_Login(int ret, Player p, string desc)
    {
        // ret 1 and 2 both call callBackLoginOK; 7 offers a refresh on web or update/exit
        // elsewhere; 100 shows desc and exits from its callback; other values are ignored.
        switch (ret)
        {
            case 1:
                callBackLoginOK();
                break;
            case 2:
                callBackLoginOK();
                break;
            case 4:
                break;
            case 7:
                if (GameSDK.IsWebPlayer())
                {
                    uiMsgbox(desc, GameSDK.RefreshWeb);
                }
                else
                {
                    HallMsgBox.ShowMsxBox(desc, GameSDK.OpenUpdate, GameSDK.ExitApp);
                }
                break;
            case 100:
                uiMsgbox(desc, GameSDK.ExitApp);
                break;
            default:
                break;
        }
    }

    void CheckMatch()
    {
        UIFrmMatch.CheckMatch(MessageLogic.Time_Server);
    }

    public static void SetHallHidden()
    {
        foreach (string key in UIWindows.ListWindows.Keys)
        {
            // Hides every registered window parented directly under hallCenter, leaving windows
            // under other parents untouched.
            if (static_hallCenter == UIWindows.ListWindows[key].parentTransform)
            {
                UIWindows.SetWindowsVisible(key, false);
            }
        }
    }

    void callBackLoginOK()
    {

    }

    public static void SetBackgroundVisible(bool show)
    {
        UIWindows.SetWindowsVisible("Panelbackground", show);
    }

    void uiMsgbox(string msg, ExeFunction fun)
    {
        HallMsgBox.ShowMsxBox(msg, fun);
    }
    void uiSetRoomInfo(List<RoomType> room)
    {
        UIFrmRoom.InitRoomList(room, Desk.Players[0]);
    }

    public static void Clear()
    {
        // static_UIHall is dereferenced directly, so Clear needs the instance set by Awake.
        static_UIHall.CancelInvoke("CheckMatch");

        UIFrmMatch.Clear();
        UIFrmRoom.Clear();
    }
}
