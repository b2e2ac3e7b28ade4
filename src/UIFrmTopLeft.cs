/*
 * Small tip strip shown only while the player sits at a match-type desk. Room-entry, desk and
 * reconnect messages switch it on through MatchEnable, which also activates the object and its
 * panel. A five-second repeating timer then calls ShowTips. ShowTips rebuilds the lines for the
 * current match from the player's state, shows one line per tick and sends a request to the server
 * on some ticks. Holding the strip shows a detail popup until release; clicking opens signup or
 * the matching tips window. The static self is set in Start so other code can reach the instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFrmTopLeft : UIWindows
{
    public static UIFrmTopLeft self;

    Transform frmTrans;
    UILabel currTip;
    Animation btnsaoguang;

    /// <summary>
    /// Seconds between tip rotations; read once in Start when the repeating invoke is scheduled.
    /// </summary>
    float updateTime = 5;
    bool flgEnable;
    /// <summary>
    /// Number of shine animations played; capped at 6 in ShowTips and reset when the game state
    /// event reports 1.
    /// </summary>
    int AniCount = 0;

    /// <summary>
    /// Static index of the next line to show; ShowTips wraps it to 0 when it reaches the current
    /// list's length.
    /// </summary>
    static int currTipindex = 0;

    public bool MatchEnable
    {
        // Reports true only at a match desk, so a flgEnable left over from an earlier match desk
        // reads false once Desk.DeskType changes.
        get
        {
            if (Desk.DeskType == DeskType.Match)
            {
                return flgEnable;
            }
            return false;

        }
        // False deactivates the whole GameObject and its panel; true reactivates both.
        set
        {
            flgEnable = value;
            if (flgEnable)
            {
                gameObject.SetActiveRecursively(true);
                panel.enabled = true;
            }
            else
            {
                gameObject.SetActiveRecursively(false);
                panel.enabled = false;
            }
        }
    }

    void Start()
    {
        self = this;

        frmTrans = transform.FindChild("frmTips");
        currTip = frmTrans.FindChild("Label").GetComponent < UILabel>();

        MessageLogic.event_DecodeMsg_2_11 += MessageLogic_event_DecodeMsg_2_11;
        MessageLogic.event_DecodeMsg_2_20 += MessageLogic_event_DecodeMsg_2_20;
        MessageLogic.event_GameState += MessageLogic_event_GameState;
        MessageLogic.event_Desk += new Event_Desk(MessageLogic_event_Desk);

        panel = transform.GetComponent<UIPanel>();

        GameObject obj = transform.FindChild("frmTips").gameObject;
        btnsaoguang = obj.transform.FindChild("btnsaoguang").GetComponent<Animation>();
        UIEventListener oUIEventListener = UIEventListener.Get(obj);
        oUIEventListener.onClick = frmTips_OnClick;
        oUIEventListener.onPress = frmTips_OnPress;

        // Rotation runs on a fixed timer; each tick returns early in ShowTips unless MatchEnable
        // is true.
        InvokeRepeating("ShowTips", 0, updateTime);
        // Starts hidden until a desk, room-entry or reconnect message reports a match desk.
        MatchEnable = false;
    }

    void MessageLogic_event_Desk(int type, string desc)
    {
        // Only type 1 re-evaluates visibility from the desk type; other types leave the strip as
        // it is.
        if (type == (int)DeskEnum.Zhunbei)
        {
            if (Desk.DeskType == DeskType.Match)
            {
                MatchEnable = true;
                ShowTips();
            }
            else
            {
                MatchEnable = false;
            }
        }
    }

    void MessageLogic_event_GameState(int state)
    {
        if (state == 1)
        {
            AniCount = 0;
        }
    }

    void MessageLogic_event_DecodeMsg_2_20()
    {
        // Acts only on the first message where the local player (index 0) is reconnecting, then
        // unsubscribes, so later 2_20 messages are ignored here.
        if (Desk.Players[0].IsReConnect)
        {
            if (Desk.DeskType == DeskType.Match)
            {
                MatchEnable = true;
                ShowTips();
            }
            MessageLogic.event_DecodeMsg_2_20 -= MessageLogic_event_DecodeMsg_2_20;
        }
    }

    void MessageLogic_event_DecodeMsg_2_11(int ret, int opt, CurrRoomInfo roomInfo, string desc)
    {
        // Only ret 1 changes anything: opt 1 shows tips at a match desk, and any other opt hides
        // the strip.
        if (ret == 1)
        {
            if (opt == 1)
            {
                if (Desk.DeskType == DeskType.Match)
                {
                    MatchEnable = true;
                    ShowTips();
                }
            }
            else
            {
                MatchEnable = false;
            }
        }
    }


    void ShowTips()
    {
        if (!MatchEnable) { return; }

        GameMatchInfo info = GameMatchs.GetCurrRoomMatch();
        // Without a match for the current room the strip hides itself, so later ticks return at
        // the first check.
        if (info == null) { MatchEnable = false; return; }

        List<string> lstMsg = new List<string>();

        // "[e9e162]...[-]" is NGUI colour markup: the wrapped text is tinted and [-] restores the
        // previous colour. State 0 builds three lines: name, signup hint, prizes.
        if (info.PlayerState == 0)
        {
            lstMsg.Add(string.Format("[e9e162]{0}[-]", info.matchName));
            lstMsg.Add(ConstString.Constring.strMatchTip1);
            lstMsg.Add(string.Format("[e9e162]{0}[-]", info.GetAllPrizeDesc()));
        }
        else if (info.PlayerState == 1 && info.matchState < 3)
        {
            lstMsg.Add(string.Format("[e9e162]{0}[-]", info.matchName));
            lstMsg.Add(string.Format(ConstString.Constring.strMatchTip2, info.applyNum));

            // Integer division truncates. btime 150 s after server time gives 2 and uses
            // strMatchTip4; 59 s gives 0, and an already passed start gives a negative value; both
            // of those use strMatchTip3.
            int t_min = (info.btime - MessageLogic.Time_Server) / 60;

            if (t_min < 1)
            {
                lstMsg.Add(string.Format(ConstString.Constring.strMatchTip3));
            }
            else
            {
                lstMsg.Add(string.Format(ConstString.Constring.strMatchTip4, t_min));
            }
            lstMsg.Add(string.Format("[e9e162]{0}[-]", ConstString.Constring.strMatchTip5));           

            // Sent on every tick while in this state, not only when the line changes.
            MessageLogic.SendMsg_2_21(info.match_type,info.bsIndex, 0);
        }
        else
        {
            lstMsg.Add(string.Format("[e9e162]{0}[-]", info.matchName));
            lstMsg.Add(string.Format(ConstString.Constring.strMatchTip6, info.myJiFen));
            lstMsg.Add(string.Format(ConstString.Constring.strMatchTip7, info.myRanking, info.MatchAllNum));

            int t_min = (info.etime - MessageLogic.Time_Server) / 60;

            if (t_min < 1)
            {
                lstMsg.Add(string.Format(ConstString.Constring.strMatchTip8));
            }
            else
            {
                lstMsg.Add(string.Format(ConstString.Constring.strMatchTip9, t_min));
            }
            lstMsg.Add(string.Format("[e9e162]{0}[-]", ConstString.Constring.strMatchTip5));

            MessageLogic.SendMsg_2_22(info.match_type,info.bsIndex);
        }

        // Lists have 3 or 5 lines depending on state, so the shared index is wrapped before use;
        // e.g. index 4 after a switch to a 3-line list restarts at 0.
        if (currTipindex >= lstMsg.Count)
        {
            currTipindex = 0;
        }

        currTip.text = lstMsg[currTipindex++];

        // After the increment, index 2 means the second line was just shown, which in state 0 is
        // the signup hint. The shine plays there at most 6 times until AniCount is reset.
        if (currTipindex == 2 && info.PlayerState == 0 && AniCount<6)
        {           
            btnsaoguang.gameObject.SetActiveRecursively(true);
            btnsaoguang.Play();
            AniCount++;

        }
        else
        {
            btnsaoguang.gameObject.SetActiveRecursively(false);
        }
    }

    void Show(bool boo)
    {
        // Pressing down opens the detail window for the state; releasing closes both tips windows
        // through their button handler with a null sender.
        if (boo)
        {
            if (!MatchEnable) { return; }
            GameMatchInfo info = GameMatchs.GetCurrRoomMatch();
            if (info == null) { return; }

            // State 0 has no press popup; the signup window opens on click instead.
            if (info.PlayerState == 0)
            {
            }
            else if (info.PlayerState == 1 && info.matchState < 3)
            {
                UIFrmMatchTips1.self.ShowTips(info);
            }
            else
            {
                UIFrmMatchTips2.self.ShowTips(info);
            }
        }
        else
        {
            if (!MatchEnable) { return; }
            UIFrmMatchTips1.self.sm_Btn_click(null);
            UIFrmMatchTips2.self.sm_Btn_click(null);
        }
    }

    void frmTips_OnPress(GameObject obj, bool state)
    {
        Show(state);
    }

    void frmTips_OnClick(GameObject obj)
    {
        SendMsgClick();
    }

    void SendMsgClick()
    {
        if (!MatchEnable) { return; }
        GameMatchInfo info = GameMatchs.GetCurrRoomMatch();
        if (info == null) { return; }

        List<string> lstMsg = new List<string>();

        if (info.PlayerState == 0)
        {
            // Opens the match window only when it is not already visible, so repeated clicks don't
            // reopen it.
            if (!UIFrmMatch.self.IsVisible)
            {
                UIFrmMatch.self.SetMatchVisible(info);
            }
        }
        else if (info.PlayerState == 1 && info.matchState < 3)
        {
            UIFrmMatchTips1.self.ShowTips(info);
        }
        else
        {
            UIFrmMatchTips2.self.ShowTips(info);
        }
    }

}
