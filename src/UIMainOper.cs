/*
 * Manages the four table buttons (begin, ready, leave, leave-auto) by index 0 to 3. ShowGameOper
 * picks which buttons are visible for a state code and may start a ten-second UIDaojishi
 * countdown. Each click handler sends sit, stand, ready or quit messages based on the local seat
 * state and desk type, then hides the panel. Hide also clears auto mode and stops the countdown,
 * so it relies on UIDaojishi.Self being set. The panel is rescaled when UIPad reports the screen
 * shape.
 */
using UnityEngine;

public class UIMainOper : MonoBehaviour 
{

    /// <summary>
    /// Order matches the FindChild calls in Start: 0 btnBegin, 1 btnReady, 2 btnLeave, 3 btnUnAuto;
    /// allBtnLabel uses the same indices.
    /// </summary>
    UIImageButton[] AllBtn=new UIImageButton[cnButtonNum];//btnBegin btnReadyy btnUnAuto
    const int cnButtonNum=4;
    UILabel[] allBtnLabel = new UILabel[cnButtonNum];

    private static  UIMainOper  self=null;

    public static  UIMainOper  Self
    {
        get
        {
            return self;
        }
    }

	// Use this for initialization
	void Start () 
    {
        // OnDestroy removes the handler with a new delegate, which works because delegates to the
        // same method on this instance compare equal.
        UIPad.initScreenEvents += new InitScreen(UIPad_initScreenEvents);

        if (self == null)
        {
            self = this;
        }

        AllBtn[0] = transform.FindChild("btnBegin").GetComponent<UIImageButton>();
        AllBtn[1] = transform.FindChild("btnReady").GetComponent<UIImageButton>();
        AllBtn[2] = transform.FindChild("btnLeave").GetComponent<UIImageButton>();
        AllBtn[3] = transform.FindChild("btnUnAuto").GetComponent<UIImageButton>();
        int tind = 0;
        foreach (UIImageButton tb in this.AllBtn)
        {
            allBtnLabel[tind] = tb.GetComponentInChildren<UILabel>();
            tb.gameObject.SetActiveRecursively(false);
            tind++;
        }
	}

    void OnDestroy()
    {
        UIPad.initScreenEvents -= new InitScreen(UIPad_initScreenEvents);
    }

    void UIPad_initScreenEvents(ScreenType stype)
    {
        // Wide ratios scale by 1.5 and 4:3 by 1.2; any other screen type keeps the current scale.
        switch (stype)
        {
            case ScreenType.Maybe_16x9:
            case ScreenType.Maybe_5x3:
            case ScreenType.Maybe_16x10:
            case ScreenType.Maybe_3x2:
                transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                break;

            case ScreenType.Maybe_4x3:
                transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                break;

            default:

                break;
        }
    }


    //打牌时显示此状态  1开始按钮  2准备按钮  3离开按钮  4自动状态
    //通过匹配判断 1开始or准备  2离开   3自动
    public void ShowGameOper(byte type)
    {
        // When not logged in, every type just hides the panel; when logged in, a type other than 1
        // to 3 changes nothing.
        if (MessageLogic.m_LoginState == (int)MJCommData.LoginState.LOS_Logined)//在线
        {
            if (type == 1)//U开始按钮
            {
                if (Desk.DeskType == (byte)MJCommData.UserScenesType.USTYPE_RoomScenes)
                {
                    // In room scenes the begin button reads as quit, matching sm_Begin_Click,
                    // which there stands up and quits the room instead of sending ready.
                    this.allBtnLabel[0].text = GameString.cnString.btn_QuitDesk;// "退出游戏";
                }
                else
                {
                    this.allBtnLabel[0].text = GameString.cnString.btn_Start;// "开始游戏";
                }
                this.AllBtn[0].gameObject.SetActiveRecursively(true);
                this.AllBtn[1].gameObject.SetActiveRecursively(false);
                this.AllBtn[2].gameObject.SetActiveRecursively(false);
                this.AllBtn[3].gameObject.SetActiveRecursively(false);
            }
            else if (type == 2)
            {
                AllBtn[0].gameObject.SetActiveRecursively(false);
                AllBtn[1].gameObject.SetActiveRecursively(true);
                if (Desk.DeskType == (byte)MJCommData.UserScenesType.USTYPE_RoomScenes)
                {
                    allBtnLabel[2].text = GameString.cnString.btn_QuitDesk;// "退出游戏";
                }
                else
                {
                    allBtnLabel[2].text = GameString.cnString.btn_ChangeDesk;//"换桌";
                }
                this.AllBtn[2].gameObject.SetActiveRecursively(true);
                this.AllBtn[3].gameObject.SetActiveRecursively(false);

                // A ten-second countdown with operation 3 starts in free scenes or for a
                // non-owner. If it runs out, UIDaojishi may stand the player up and then calls
                // ShowGameOper(1). The room owner gets no countdown.
                if (Desk.DeskType == (byte)MJCommData.UserScenesType.USTYPE_FreeScenes || Desk.Owner != Desk.Players[0].Uid)
                {
                    UIDaojishi.Self.ShowOper(3, 10f);
                }
            }
            else if (type == 3)
            {
                this.AllBtn[0].gameObject.SetActiveRecursively(false);
                this.AllBtn[1].gameObject.SetActiveRecursively(false);
                this.AllBtn[2].gameObject.SetActiveRecursively(false);
                this.AllBtn[3].gameObject.SetActiveRecursively(true);
            }
        }
        else
        {
            Hide();
        }
    }

    public void Hide()
    {
        foreach (UIImageButton tb in this.AllBtn)
        {
            if (tb.gameObject.active)
            {
                tb.gameObject.SetActiveRecursively(false);
            }
        }
        // Setting ISAutoState also clears the missed-turn counter, and UIDaojishi.Hide stops any
        // running countdown without its timeout action.
        UIDaojishi.Self.ISAutoState=false;
        UIDaojishi.Self.Hide();
    }

    void sm_Begin_Click()
    {
        if (MessageLogic.m_LoginState == (int)MJCommData.LoginState.LOS_Logined)//在线
        {
            // Not seated: sit down. Seated and not playing: send ready in free scenes, otherwise
            // stand up and send the room quit event. While playing nothing is sent, but the panel
            // still hides.
            if (Desk.Players[0].State == (byte)MJCommData.MJ_PlayerState.MPS_Init)//0没有坐下，下面的1都是坐下了准备 新牌局 没有准备
            {
                MessageLogic.SendMsg_3_1((byte)MJCommData.PlayerEvent.PUE_SitDown, 0, 0);
            }
            else if (Desk.Players[0].State != (byte)MJCommData.MJ_PlayerState.MPS_Playing)//18游戏里 19胡牌但未开始下一局   20游戏准备中不是牌局里
            {
                Debug.Log("1");
                if (Desk.DeskType == (byte)MJCommData.UserScenesType.USTYPE_FreeScenes)//房间类型
                {
                    //CGameMsgCtrl 4  ready（开始）或者 not（离开到选择房间）
                    GameMsg.Self.SendMsg_4_1(true);
                }
                else//房卡
                {
                    MessageLogic.SendMsg_3_1((byte)MJCommData.PlayerEvent.PUE_StandUp, 0, 0);

                    MessageLogic.SendMsg_2_11((byte)MJCommData.RoomEvents.SC_BeginQuitMj, Room.currRoomInfo.roomIndex, 0, 0, 0, 0);
                }
            }
        }
        // Hide runs in every case, which also cancels a countdown started by ShowGameOper(2).
        Hide();
    }

    void sm_Ready_Click()
    {
        if (MessageLogic.m_LoginState == (int)MJCommData.LoginState.LOS_Logined)//在线
        {
            // Unlike begin, the same ready message is sent in every desk type once seated and not
            // playing.
            if (Desk.Players[0].State == (byte)MJCommData.MJ_PlayerState.MPS_Init)//0没有坐下，下面的1都是坐下了准备 新牌局 没有准备
            {
                MessageLogic.SendMsg_3_1((byte)MJCommData.PlayerEvent.PUE_SitDown, 0, 0);//绑定玩家和位置信息
            }
            else if (Desk.Players[0].State != (byte)MJCommData.MJ_PlayerState.MPS_Playing)//18游戏里 19胡牌但未开始下一局   20游戏准备中不是牌局里
            {
                GameMsg.Self.SendMsg_4_1(true);//CGameMsgCtrl 4  ready（开始）或者 not（离开到选择房间）
            }
        }
        Hide();
    }

    void sm_Leave_Click()
    {
        if (MessageLogic.m_LoginState == (int)MJCommData.LoginState.LOS_Logined)//在线
        {
            // In free scenes leaving stands up and immediately sends sit down again; in other
            // scenes it stands up and quits the room. The else branch covers the remaining
            // unseated state.
            if (Desk.Players[0].State != (byte)MJCommData.MJ_PlayerState.MPS_Init)//0没有坐下，下面的1都是坐下了准备 新牌局 没有准备
            {
                MessageLogic.SendMsg_3_1((byte)MJCommData.PlayerEvent.PUE_StandUp, 0, 0);
                if (Desk.DeskType == (byte)MJCommData.UserScenesType.USTYPE_FreeScenes)
                {
                    MessageLogic.SendMsg_3_1((byte)MJCommData.PlayerEvent.PUE_SitDown, 0, 0);//默认选座进去
                }
                else
                {
                    //发往roommsg
                    MessageLogic.SendMsg_2_11((byte)MJCommData.RoomEvents.SC_BeginQuitMj, Room.currRoomInfo.roomIndex, 0, 0, 0, 0);//离开信息
                }
            }
            else if (Desk.Players[0].State == (byte)MJCommData.MJ_PlayerState.MPS_Init)
            {
                MessageLogic.SendMsg_3_1((byte)MJCommData.PlayerEvent.PUE_SitDown, 0, 0);//默认选座进去
            }
        }
        Hide();
    }

    /// <summary>
    /// Like Hide, but it leaves the countdown running; turning auto off resets the missed-turn
    /// counter, so two more timeouts are needed to re-enter auto mode.
    /// </summary>
    void sm_UnAuto_Click()
    {
        foreach (UIImageButton tb in this.AllBtn)
        {
            if (tb.gameObject.active)
            {
                tb.gameObject.SetActiveRecursively(false);
            }
        }
        UIDaojishi.Self.ISAutoState=false;
    }
}
