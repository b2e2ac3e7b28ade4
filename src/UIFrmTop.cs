/*
 * Top toolbar of the lobby. On non-tablet builds it wires the reward, settings, top-up,
 * fullscreen, exit and service buttons. Reward, top-up and settings stay unclickable until a
 * game-login event, and are disabled again when the game is cleared. A one-second timer keeps the
 * fullscreen button's label in step with the current mode. On tablets the bar is simply hidden.
 * SetFull saves the windowed size in static fields before going fullscreen, so leaving fullscreen
 * can restore it.
 */
using UnityEngine;

public class UIFrmTop : UIWindows
{
    /// <summary>
    /// Windowed size to restore; taken at class load and refreshed each time SetFull enters
    /// fullscreen.
    /// </summary>
    static int screenHeight = Screen.height;
    static int screenWidth = Screen.width;

    GameObject btnReward;
    GameObject btnSet;
    GameObject btnWindows;
    GameObject btnExitApp;
    GameObject btnInput;
    GameObject btnService;
    UILabel LabelWin;

    Resolution[] resoList;
    bool IsInit = false;
    public override void OnAwake()
    {
        base.OnAwake();

        // Tablets hide the bar and skip Init, so no buttons are wired and no login events are
        // handled here.
        if (GameSDK.IsPad())
        {
            SetVisible(false, false);
        }
        else
        {
            Init();
            // Runs at once and then every second, polling Screen.fullScreen so the label follows
            // the actual mode however it was changed.
            InvokeRepeating("Timer_Onsecond", 0, 1);
        }
    }

    void Init()
    {
        if (!IsInit)
        {
            Transform t = transform;

            // A game login turns the guarded buttons on and a clear turns them off, both through
            // SetBtnState.
            MessageLogic.event_LoginGame += MessageLogic_event_LoginGame;
            MessageLogic.event_ClearGame += MessageLogic_event_ClearGame;

            resoList = Screen.GetResolution;

            btnReward = t.FindChild("btnReward").gameObject;
            UIEventListener oUIEventListener = UIEventListener.Get(btnReward);
            oUIEventListener.onClick = btnReward_OnClick;

            btnSet = t.FindChild("btnSet").gameObject;
            oUIEventListener = UIEventListener.Get(btnSet);
            oUIEventListener.onClick = btnSet_OnClick;

            btnInput = t.FindChild("btnInput").gameObject;
            oUIEventListener = UIEventListener.Get(btnInput);
            oUIEventListener.onClick = btnInput_OnClick;

            btnWindows = t.FindChild("btnWindows").gameObject;
            oUIEventListener = UIEventListener.Get(btnWindows);
            oUIEventListener.onClick = btnWindows_OnClick;
            LabelWin = btnWindows.transform.FindChild("Label").GetComponent<UILabel>();

            btnExitApp = t.FindChild("btnExitApp").gameObject;
            oUIEventListener = UIEventListener.Get(btnExitApp);
            oUIEventListener.onClick = btnExitApp_OnClick;

            btnService = t.FindChild("btnService").gameObject;
            oUIEventListener = UIEventListener.Get(btnService);
            oUIEventListener.onClick = btnService_OnClick;

            // Per-platform button set: non-tablet shows service and fullscreen and hides exit;
            // tablet does the reverse.
            if (!GameSDK.IsPad())
            {
                btnService.SetActiveRecursively(true);
                btnExitApp.SetActiveRecursively(false);
                btnWindows.SetActiveRecursively(true);
            }
            else
            {
                btnService.SetActiveRecursively(false);
                btnExitApp.SetActiveRecursively(true);
                btnWindows.SetActiveRecursively(false);
            }
         
            // Buttons that need a logged-in player start disabled until
            // MessageLogic_event_LoginGame.
            SetBtnState(false);

            IsInit = false;
        }

    }

    void Timer_Onsecond()
    {
        if (LabelWin != null)
        {
            if (Screen.fullScreen)
            {
                LabelWin.text = ConstString.Constring.strChuanKou;
            }
            else
            {
                LabelWin.text = ConstString.Constring.strQuanPing;
            }
        }
    }

    void SetBtnState(bool boo)
    {
        SetBtnEnable(btnReward, boo);
        SetBtnEnable(btnInput, boo);
        SetBtnEnable(btnSet, boo);
    }

    void MessageLogic_event_ClearGame()
    {
        SetBtnState(false);
    }

    void MessageLogic_event_LoginGame(int ret, Player p)
    {
        SetBtnState(ret == 1);
    }

    void btnReward_OnClick(GameObject obj)
    {
        // The window must already be registered under this key in UIWindows.ListWindows, because
        // the dictionary indexer throws for a missing key; the same holds for the two handlers
        // below.
        UIWindows.SetWindowsVisible("Award", !UIWindows.ListWindows["Award"].IsVisible);
    }

    void btnSet_OnClick(GameObject obj)
    {
        UIWindows.SetWindowsVisible("GameSet", !UIWindows.ListWindows["GameSet"].IsVisible);
    }

    void btnInput_OnClick(GameObject obj)
    {
        UIWindows.SetWindowsVisible("InputMoney", !UIWindows.ListWindows["InputMoney"].IsVisible);
    }

    void btnWindows_OnClick(GameObject obj)
    {
        SetFull(!Screen.fullScreen);
    }

    void btnExitApp_OnClick(GameObject obj)
    {
        // Exit goes through the message box, with GameSDK.ExitApp as its callback, instead of
        // closing the app directly.
        HallMsgBox.ShowMsxBox(ConstString.Constring.strTipExitApp, GameSDK.ExitApp, null);
    }

    void btnService_OnClick(GameObject obj)
    {
        // Only the web player calls the hosting page's GoService JavaScript function; on other
        // platforms the click does nothing.
        if (GameSDK.IsWebPlayer())
        {
            string psw;
            // A 32-character password is treated as already hashed and passed through; any other
            // length goes through MessageDate.JalrevexPwdMd5 first.
            if (MessageLogic.MyGameInfo.pwd.Length == 32)
            {
                psw = MessageLogic.MyGameInfo.pwd;
            }
            else
            {
                psw = MessageDate.JalrevexPwdMd5(MessageLogic.MyGameInfo.pwd);
            }
            Application.ExternalCall("GoService", MessageLogic.MyGameInfo.uid, psw, GameConfig.GameId);
        }
    }

    void SetBtnEnable(GameObject obj, bool boo)
    {
        // Turning off the BoxCollider stops NGUI from delivering clicks while the button stays
        // visible.
        obj.GetComponent<BoxCollider>().enabled = boo;
    }

    public static void SetFull(bool boo)
    {
        // Does nothing when already in the requested mode, so the saved windowed size is not
        // overwritten by a fullscreen size.
        if (Screen.fullScreen == boo)
        {
            return;
        }
        if (boo)
        {
            // Captured before switching, so leaving fullscreen returns to this windowed size.
            screenHeight = Screen.height;
            screenWidth = Screen.width;

            Resolution reso = GameSDK.GetMaxResolution(1.6f);

            Screen.SetResolution(reso.width, reso.height, true);
        }
        else
        {
            // Restores the size saved on the last entry to fullscreen, or the size at class load
            // if there was none.
            Screen.SetResolution(screenWidth, screenHeight, false);
        }
    }
}
