/*
 * Runs a pad-only function menu: on other devices the window hides itself in OnAwake, and on pads
 * it wires a toggle button and a panel of buttons that open or close named windows. After a
 * successful game login it reveals the toggle, hides the input, player and reward buttons when
 * MessageLogic asks, and starts CheckState. Clicks and hovering over most panel buttons reload
 * HiddenTime to ShowTime; CheckState counts it down each second and at zero folds the panel by
 * clicking the toggle. Most buttons act only in the GAME_LOGIN state; rule and exit do not.
 */
using UnityEngine;
using System.Collections;

public class UIFrmMainFuncPad : UIWindows
{
    /// <summary>
    /// Seconds without a click or hover before the panel folds, counted down by CheckState.
    /// </summary>
    const int ShowTime = 10;
    static int screenHeight = Screen.height;
    static int screenWidth = Screen.width;

    /// <summary>
    /// Last score-display state sent through OnShowScore; flipped on each score click while logged
    /// in.
    /// </summary>
    bool ScoreState = false;

    /// <summary>
    /// Seconds left until the panel folds; 0 means no countdown is running.
    /// </summary>
    int HiddenTime = 0;

    GameObject btnFunc;
    GameObject btnRoom;
    GameObject btnMatch;
    GameObject btnPlayer;
    GameObject btnRule;
    GameObject btnSafeBox;
    GameObject btnScore;
    GameObject btnInput;
    GameObject btnReward;
    GameObject btnSet;
    GameObject btnExitApp;

    UIButtonTween btnTween;
    Transform btnsPanelTranf;

    Resolution[] resoList;

    public UIFrmMainFuncPad()
    {
    }
    public override void OnAwake()
    {
        base.OnAwake();
        if (GameSDK.IsPad())
        {
            MessageLogic.event_LoginGame += new Event_LoginGame(MessageLogic_event_LoginGame);
            btnFunc = transform.FindChild("btnFunc").gameObject;
            btnTween = btnFunc.GetComponent<UIButtonTween>();

            // The toggle stays hidden until the game login succeeds.
            btnFunc.SetActiveRecursively(false);
            UIEventListener l = UIEventListener.Get(btnFunc);
            l.onClick = btnFunc_OnClick;


            Transform PanelBtns = transform.FindChild("PanelBtns");
            btnsPanelTranf = PanelBtns;
            //btnRoom
            btnRoom = PanelBtns.FindChild("btnRoom").gameObject;
            l = UIEventListener.Get(btnRoom);
            l.onClick = btnRoom_OnClick;
            l.onHover = IsMouseIn;
            //btnMatch
            btnMatch = PanelBtns.FindChild("btnMatch").gameObject;
            l = UIEventListener.Get(btnMatch);
            l.onClick = btnMatch_OnClick;
            l.onHover = IsMouseIn;
            //btnPlayer
            btnPlayer = PanelBtns.FindChild("btnPlayer").gameObject;
            l = UIEventListener.Get(btnPlayer);
            l.onClick = btnPlayer_OnClick;
            l.onHover = IsMouseIn;
            //btnSafeBox
            btnSafeBox = PanelBtns.FindChild("btnSafeBox").gameObject;
            l = UIEventListener.Get(btnSafeBox);
            l.onClick = btnSafeBox_OnClick;
            l.onHover = IsMouseIn;
            //btnRule
            btnRule = PanelBtns.FindChild("btnRule").gameObject;
            l = UIEventListener.Get(btnRule);
            l.onClick = btnRule_OnClick;
            l.onHover = IsMouseIn;
            //btnInput
            btnInput = PanelBtns.FindChild("btnInput").gameObject;
            l = UIEventListener.Get(btnInput);
            l.onClick = btnInput_OnClick;
            l.onHover = IsMouseIn;
            //btnScore
            btnScore = PanelBtns.FindChild("btnScore").gameObject;
            l = UIEventListener.Get(btnScore);
            l.onClick = btnScore_OnClick;
            l.onHover = IsMouseIn;
            
            resoList = Screen.GetResolution;

            //btnReward
            btnReward = PanelBtns.FindChild("btnReward").gameObject;
            l = UIEventListener.Get(btnReward);
            l.onClick = btnReward_OnClick;

            //btnSet
            btnSet = PanelBtns.FindChild("btnSet").gameObject;
            l = UIEventListener.Get(btnSet);
            l.onClick = btnSet_OnClick;
            //btnExitApp
            btnExitApp = PanelBtns.FindChild("btnExitApp").gameObject;
            l = UIEventListener.Get(btnExitApp);
            l.onClick = btnExitApp_OnClick;
        }
        else
        {
            // Other devices never wire any buttons, so the handlers below only run on pads.
            SetVisible(false, false);
        }
    }

    void MessageLogic_event_LoginGame(int ret, Player p)
    {
        if (ret == 1)
        {
            btnFunc.SetActiveRecursively(true);

            if (MessageLogic.IsHidden_InputPanel)
            {
                btnInput.SetActiveRecursively(false);
                btnPlayer.SetActiveRecursively(false);
            }
            if (MessageLogic.IsHidden_AwardPanel)
            {
                btnReward.SetActiveRecursively(false);
            }
            // Stops an earlier countdown loop so a repeated login does not run two at once.
            StopAllCoroutines();
            StartCoroutine(CheckState());
        }
    }

    //**************************************************
    void btnRoom_OnClick(GameObject obj)
    {
        if (MessageLogic.m_LoginState == (int)LOGINRESULTS.GAME_LOGIN)
        {
            // Each button toggles its window by inverting that window's current visibility, looked
            // up by name in ListWindows.
            SetWindowsVisible("roomList", !ListWindows["roomList"].IsVisible);
        }
        HiddenTime = ShowTime;
    }
    void btnMatch_OnClick(GameObject obj)
    {
        if (MessageLogic.m_LoginState == (int)LOGINRESULTS.GAME_LOGIN)
        {
            SetWindowsVisible("matchListRoot", !ListWindows["matchListRoot"].IsVisible);
        }
        HiddenTime = ShowTime;
    }
    void btnPlayer_OnClick(GameObject obj)
    {
        if (MessageLogic.m_LoginState == (int)LOGINRESULTS.GAME_LOGIN)
        {
            SetWindowsVisible("PlayerInfo", !ListWindows["PlayerInfo"].IsVisible);
        }
        HiddenTime = ShowTime;
    }
    void btnSafeBox_OnClick(GameObject obj)
    {
        if (MessageLogic.m_LoginState == (int)LOGINRESULTS.GAME_LOGIN)
        {
            SetWindowsVisible("SafeBox", !ListWindows["SafeBox"].IsVisible);
        }
        HiddenTime = ShowTime;
    }
    void btnRule_OnClick(GameObject obj)
    {
        SetWindowsVisible("GameRule", !ListWindows["GameRule"].IsVisible);
        HiddenTime = ShowTime;
    }
    void btnInput_OnClick(GameObject obj)
    {
        if (MessageLogic.m_LoginState == (int)LOGINRESULTS.GAME_LOGIN)
        {
            SetWindowsVisible("InputMoney", !ListWindows["InputMoney"].IsVisible);
        }
        HiddenTime = ShowTime;
    }
    void btnScore_OnClick(GameObject obj)
    {
        if (MessageLogic.m_LoginState == (int)LOGINRESULTS.GAME_LOGIN)
        {
            // The state flips only while logged in, so it matches what was last sent to
            // MessageLogic.
            ScoreState = !ScoreState;
            MessageLogic.OnShowScore(ScoreState);
        }
        HiddenTime = ShowTime;
    }
    void btnReward_OnClick(GameObject obj)
    {
        if (MessageLogic.m_LoginState == (int)LOGINRESULTS.GAME_LOGIN)
        {
            SetWindowsVisible("Award", !ListWindows["Award"].IsVisible);
        }
        HiddenTime = ShowTime;
    }
    void btnSet_OnClick(GameObject obj)
    {
        if (MessageLogic.m_LoginState == (int)LOGINRESULTS.GAME_LOGIN)
        {
            SetWindowsVisible("GameSet", !ListWindows["GameSet"].IsVisible);
        }
        HiddenTime = ShowTime;
    }
    void btnExitApp_OnClick(GameObject obj)
    {
        // Exit goes through a confirm box; ExitApp runs only when it is confirmed.
        HallMsgBox.ShowMsxBox(ConstString.Constring.strTipExitApp, GameSDK.ExitApp, null);
        HiddenTime = ShowTime;
    }
    void btnFunc_OnClick(GameObject obj)
    {
        // A toggle click only restarts the countdown; the panel is not moved here.
        HiddenTime = ShowTime;
    }
    //**************************************************

    IEnumerator CheckState()
    {
        while (true)
        {
            // Ticks once a second; with ShowTime 10, ten idle ticks take HiddenTime from 10 to 0
            // and call IsHidden once, after which it stays 0 until the next click or hover.
            yield return new WaitForSeconds(1.0F);
            if (HiddenTime > 0)
            {
                HiddenTime -= 1;
                if (HiddenTime == 0)
                {
                    IsHidden();
                }
            }
        }
    }

    void IsHidden()
    {
        // Acts only when the panel's local y is below 0; sending OnClick to the toggle makes it
        // handle the message as a click.
        if (btnsPanelTranf.localPosition.y < 0.0F)
        {
            btnFunc.SendMessage("OnClick");
        }
    }

    void IsMouseIn(GameObject obj,bool isOver)
    {
        // Only entering a button restarts the countdown; leaving it does not.
        if (isOver)
        {
            HiddenTime = ShowTime;
        }
    }
}
