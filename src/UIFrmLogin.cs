/*
 * Drives the login form: it reads the user id and password inputs, checks them and hands them to
 * MessageLogic, then reacts to MessageLogic's login, connect and user-info events by updating the
 * tip label and showing or hiding the progress indicator. OnAwake subscribes those events and
 * wires the buttons. Start then checks for a locally stored guest account and, if there is none,
 * fetches one from the registration endpoint and fills it into the inputs. The guest button logs
 * in with the stored account, or registers first and logs in from RegCallBack_Login. On pads a
 * checkbox toggles password masking, and its state is saved per game id after a successful game
 * login.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIFrmLogin : UIWindows
{
    private const string URL_REGEST_INFO = "https://static.gameportal.example/game/webtool/gamereg/autoreg.php";
    //游戏相关系数
    private string m_useid; 
    private string m_nick;
    /// <summary>
    /// Password and channel id here, with m_useid, are set by IEGet_RegestInfo from the
    /// registration reply and later read by RegCallBack_Login and RegCallBack_NoLogin, so they hold
    /// the last fetched guest account.
    /// </summary>
    private string m_pwd;
    private int m_sp;
    /// <summary>
    /// Focus cycle walked by NextSelect: user id input first, then password input, filled at the
    /// end of OnAwake.
    /// </summary>
    private List<GameObject> selectList = new List<GameObject>();
    /// <summary>
    /// Static so the inputs and tip label can be reached without an instance; each OnAwake
    /// overwrites them with that window's children.
    /// </summary>
    public static UIInput uiinputUserid;
    public static UIInput uiinputPwd;
    public static UILabel lableLoginTip;
    public static UILabel LabelGameName;
    /// <summary>
    /// Looked up only on pads and stays null otherwise, which is why the game-login handler checks
    /// it before saving.
    /// </summary>
    private static UICheckbox checkShowPwd;
    /// <summary>
    /// Set true in OnAwake on pads, which selects the branch of checkShowPwd_Check that mirrors the
    /// checkbox.
    /// </summary>
    private bool IsBefourCheck;

    public UIFrmLogin()
    {
    }
    public override void OnAwake()
    {
        base.OnAwake();

        MessageLogic.event_Login += new Event_Login(MessageLogic_event_Login);
        MessageLogic.event_LoginGame += new Event_LoginGame(MessageLogic_event_LoginGame);
        MessageLogic.event_ConnectResult += new Event_ConnectResult(MessageLogic_event_ConnectResult);
        MessageLogic.event_BeginLogin += new Event_BeginLogin(MessageLogic_event_BeginLogin);
        MessageLogic.event_GetUserInfo_Finish += new Event_GetUserInfo_Finish(MessageLogic_event_GetUserInfo_Finish);

        uiinputUserid = transform.FindChild("InputUName").GetComponent<UIInput>();
        uiinputPwd = transform.FindChild("InputPwd").GetComponent<UIInput>();
        lableLoginTip = transform.FindChild("LabelTip").GetComponent<UILabel>();

        // Pad layouts carry a show-password checkbox; the saved choice from GetPwdShow sets the
        // input's and the label's masking together so they stay in step.
        if (GameSDK.IsPad())
        {
            checkShowPwd = transform.FindChild("CheckShowPwd").GetComponent<UICheckbox>();
            UIEventListener.Get(checkShowPwd.gameObject).onClick = checkShowPwd_Check;
            IsBefourCheck = true;

            bool IsShow = GetPwdShow(GameConfig.GameId);
            checkShowPwd.isChecked = IsShow;
            uiinputPwd.isPassword = !IsShow;
            uiinputPwd.label.password = !IsShow;
        }
        

        LabelGameName = transform.FindChild("LabelGameName").GetComponent<UILabel>();

        GameObject btnClose = transform.FindChild("btn_close").gameObject;
        UIEventListener.Get(btnClose).onClick = btn_close_OnClick;

        GameObject btnLogin = transform.FindChild("btnLogin").gameObject;
        UIEventListener.Get(btnLogin).onClick = btnLogin_OnClick;

        GameObject btnRegiiest = transform.FindChild("btnRegiest").gameObject;
        UIEventListener.Get(btnRegiiest).onClick = btnRegiest_OnClick;

        GameObject btnTryPlay = transform.FindChild("btnTryPlay").gameObject;
        UIEventListener.Get(btnTryPlay).onClick = btnTryPlay_OnClick;

        GameObject btnLabelForget = transform.FindChild("LabelForget").gameObject;
        UIEventListener.Get(btnLabelForget).onClick = LabelForget_OnClick;

        // The order of these two adds defines the order NextSelect cycles through.
        selectList.Add(uiinputUserid.gameObject);
        selectList.Add(uiinputPwd.gameObject);
    }

    void Start()
    {
        // Runs after OnAwake, so the inputs are already found before a guest registration can
        // write into them.
        first_Login();
    }

    void checkShowPwd_Check(GameObject obj)
    {
        // Checked maps to unmasked: a ticked box shows the password in plain text.
        if (IsBefourCheck)
        {
            uiinputPwd.isPassword = !checkShowPwd.isChecked;
            uiinputPwd.label.password = !checkShowPwd.isChecked;
        }
        else
        {
            uiinputPwd.isPassword = false;
            uiinputPwd.label.password = false;
        }
    }

    void MessageLogic_event_ConnectResult(bool connected , int type)
    {
        // Only a failed connect hides the progress indicator; a success leaves it to the login
        // handlers.
        if (!connected)
        {
            UIFrmProgress.HiddenProgress();
        }
    }

    void MessageLogic_event_BeginLogin()
    {
        UIFrmProgress.ShowProgress(string.Empty);
    }

    void MessageLogic_event_LoginGame(int ret, Player p)
    {
        lableLoginTip.text = string.Empty;
        UIFrmProgress.HiddenProgress();
        // Saves the show-password choice only when the game login returns 1 and only where the
        // checkbox exists.
        if(ret == 1 && checkShowPwd != null)
        {
            //保存到本地
            SavePwdShow(GameConfig.GameId, checkShowPwd.isChecked);
        }
    }
    
    void MessageLogic_event_Login(int ret, Player p, string desc)
    {
        // Codes 1, 2 and 4 change nothing here; 5 and 6 show strLoginTip8 and hide progress; 7 and
        // 100 only hide progress.
        switch (ret)
        {
            case 1:
            case 2:
                break;
            case 3://你的账户已经在别处登录,是否中断其它登录,强制登录?
                // On the first code 3 the user is asked; answering yes runs SetKickTrue, which
                // sets IsKick and resends the login, so a later code 3 with IsKick set shows a tip
                // instead of asking again.
                if (!MessageLogic.IsKick)
                {
                    HallMsgBox.ShowMsxBox(ConstString.Constring.strLoginTip13, SetKickTrue, SetKickFalse);
                    UIFrmProgress.HiddenProgress();
                }
                else
                {
                    lableLoginTip.text = ConstString.Constring.strLoginTip7;
                }
                break;
            case 4:
                break;
            case 5:
            case 6:
                lableLoginTip.text = ConstString.Constring.strLoginTip8;
                UIFrmProgress.HiddenProgress();
                break;
            case 7:
            case 100:
                UIFrmProgress.HiddenProgress();
                break;
        }
    }

    void MessageLogic_event_GetUserInfo_Finish(int Result, string userid, string pwd, string nick, int sp)
    {
        // Only result 2 writes the id and password into the inputs; other results leave them as
        // they are.
        if (Result == 2)
        {
            StartCoroutine(ReadLocalUserInfo(Result, userid, pwd, nick, sp));
        }
    }
    
    /// <summary>
    /// Waits one frame when an input is still missing, then writes the given id and password into
    /// the inputs.
    /// </summary>
    IEnumerator ReadLocalUserInfo(int Result, string userid, string pwd, string nick, int sp)
    {
        if (uiinputUserid == null || uiinputPwd == null)
        {
            yield return 1;
        }
        uiinputUserid.text = userid;
        uiinputPwd.text = pwd;
    }
    private void NextSelect()
    {
        // Moves focus to the next entry of selectList and wraps: with two entries, index 1 gives
        // (1+1)%2 = 0, back to the user id. Nothing happens when the panel is disabled or focus is
        // on neither input.
        if (panel != null && panel.enabled)
        {
            int index = 0;
            for (int i = 0; i < selectList.Count; i++)
            {
                if (UICamera.selectedObject == selectList[i])
                {
                    index = (i + 1) % selectList.Count;
                    UICamera.selectedObject = selectList[index];
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Confirm handler of the forced-login prompt: marks the kick and asks MessageLogic to resend
    /// the login, passing 0.1.
    /// </summary>
    private void SetKickTrue()
    {
        MessageLogic.IsKick = true;
        MessageLogic.Start_SendReLogin(0.1F);
    }
    private void SetKickFalse()
    {
        MessageLogic.IsKick = false;
    }

    //点击UI回调********************************************************
    void btnLogin_OnClick(GameObject obj)
    {
        // Checks stop at the first failure, show its tip and, except on pads, focus the offending
        // input; only when all four checks pass is the login sent and the waiting tip shown.
        string userid = uiinputUserid.text;
        string pwd = uiinputPwd.text;
        // The id is lower-cased and trimmed before it is checked and sent, while the password is
        // used exactly as typed.
        userid = userid.ToLower().Trim();
        if(userid.Length <1 )
        {
            lableLoginTip.text = ConstString.Constring.strLoginTip2;
            if (!GameSDK.IsPad())
            {
                UICamera.selectedObject = uiinputUserid.gameObject;
            }
            return;
        }
        if (pwd.Length < 1 )
        {
            lableLoginTip.text = ConstString.Constring.strLoginTip3;
            if (!GameSDK.IsPad())
            {
                UICamera.selectedObject = uiinputPwd.gameObject;
            }
            return;
        }
        if (!GameSDK.CheckUserid(userid))
        {
            lableLoginTip.text = ConstString.Constring.strLoginTip4;
            if (!GameSDK.IsPad())
            {
                UICamera.selectedObject = uiinputUserid.gameObject;
            }
            return;
        }
        if (!GameSDK.CheckPwd(pwd))
        {
            lableLoginTip.text = ConstString.Constring.strLoginTip5;
            if (!GameSDK.IsPad())
            {
                UICamera.selectedObject = uiinputPwd.gameObject;
            }
            return;
        }
        MessageLogic.Login_server(userid, pwd);
        lableLoginTip.text = ConstString.Constring.strLoginTip6;
        return;
    }
    void btnRegiest_OnClick(GameObject obj)
    {
        // Registration opens only in login states 0 or 100; any other state ignores the click.
        if (MessageLogic.m_LoginState != 0 && 
            MessageLogic.m_LoginState != 100)
            return;
        UIWindows.SetWindowsVisible("Regeist", true);
    }

    void btnTryPlay_OnClick(GameObject obj)
    {
        //游客登录
        string u = string.Empty;
        string p = string.Empty;
        int s = 0;
        // Uses the stored guest account when GetPlayerInfo succeeds with a non-empty id; otherwise
        // registers a new account and logs in from RegCallBack_Login.
        if (GameSDK.GetPlayerInfo(GameConfig.GameId, ref u, ref p, ref s))
        {
            if (u != string.Empty)
            {
                MessageLogic.Login_server_sp(u, p, string.Empty, s);
            }
            else
            {
                // The coroutine runs on UIHall's static instance rather than on this window.
                UIHall.static_UIHall.StartCoroutine(IEGet_RegestInfo(RegCallBack_Login));
            }
        }
        else
        {
            UIHall.static_UIHall.StartCoroutine(IEGet_RegestInfo(RegCallBack_Login));
        }
    }

    void LabelForget_OnClick(GameObject obj)
    {
        GameSDK.OpenNewURL(GameConfig.URL_FindPassword);
    }

    void btn_close_OnClick(GameObject obj)
    {
        GameSDK.ExitApp();
    } 
    //*********************************************************************

    public override void SetVisible(bool Show, bool IsShowBack)
    {
        // Shows or hides the hall background with the window, refreshes the game name, and off
        // pads puts focus in the user id input.
        base.SetVisible(Show, IsShowBack);
        UIHall.SetBackgroundVisible(IsShowBack);

        if (Show && LabelGameName != null)
        {
            LabelGameName.text = GameConfig.GameName;
        }

        if (Show && !GameSDK.IsPad())
        {
            UICamera.selectedObject = uiinputUserid.gameObject;
        }
    }

    IEnumerator IEGet_RegestInfo(RegistResult RegCallBack)
    {
        string reslut = string.Empty;
        //type 设备类型，如手机、平板、pc；用于统计来源
        //sp 渠道ID；用于区分代理商和玩家账号

        WWWForm form = new WWWForm();
        // Posts the platform enum value and the current channel id; the reply is read as six
        // '|'-separated fields in the order id, nick, sex, head, password, channel.
        form.AddField("type", (int)Application.platform);
        form.AddField("sp", GameConfig.GameCurrSP);
        WWW www = new WWW(URL_REGEST_INFO, form);
        yield return www;
        reslut = www.text;
        string[] info = reslut.Split(new char[] { '|' });
        // Any other field count reports -1 to the callback; a non-numeric sex, head or channel
        // field makes int.Parse throw and ends the coroutine without a callback.
        if (info.Length == 6)
        {
            int idx = 0;
            m_useid = info[idx++];
            string nick = info[idx++];
            int sex = int.Parse(info[idx++]);
            int head = int.Parse(info[idx++]);
            m_pwd = info[idx++];
            m_sp = int.Parse(info[idx++]);
            // Registers the fetched account; both callbacks treat a result of 0 as success.
            UIHall.static_UIHall.StartCoroutine(Regest.IERegistUser(Reg_Type.REG_EMAIL, m_useid, m_pwd, nick, m_sp, sex, head, "0", RegCallBack));
        }
        else
        {
            RegCallBack(Reg_Type.REG_EMAIL, -1);
        }
    }

    /// <summary>
    /// Startup callback: on success it only fills the inputs and leaves logging in to the user.
    /// </summary>
    void RegCallBack_NoLogin(Reg_Type regtype, int result)
    {
        if (result == 0)
        {
            uiinputUserid.text = m_useid;
            uiinputPwd.text = m_pwd;
        }
    }

    /// <summary>
    /// Guest-button callback: on success logs in with the fetched id, password and channel,
    /// otherwise shows strLoginTip1.
    /// </summary>
    void RegCallBack_Login(Reg_Type regtype, int result)
    {
        if (result == 0)
        {
            MessageLogic.Login_server_sp(m_useid, m_pwd, string.Empty, m_sp);
        }
        else
        {
            lableLoginTip.text = ConstString.Constring.strLoginTip1;
        }
    }

    void first_Login()
    {
        //读取本地游客信息，进行登录
        string userid = string.Empty;
        string pwd = string.Empty;
        int sp = 0;
        // Registers a guest only when no local account is stored; an existing account is left for
        // the guest button.
        bool IsReg = GameSDK.GetPlayerInfo(GameConfig.GameId, ref userid, ref pwd, ref sp);
        if (!IsReg)
        {
            //游客单独注册
            UIHall.static_UIHall.StartCoroutine(IEGet_RegestInfo(RegCallBack_NoLogin));
        }
    }

    /// <summary>
    /// 保存显示密码状态
    /// </summary>
    /// <param name="Gameid"></param>
    /// <param name="show"></param>
    public static void SavePwdShow(int Gameid, bool show)
    {
        // Stored as 1 or 0 under a key suffixed with the game id, then written out with
        // PlayerPrefs.Save.
        if (show)
            PlayerPrefs.SetInt("JALREVEX_SHOWPWD_" + Gameid, 1);
        else
            PlayerPrefs.SetInt("JALREVEX_SHOWPWD_" + Gameid, 0);

        PlayerPrefs.Save();
    }

    /// <summary>
    /// 读取显示密码状态
    /// </summary>
    /// <param name="Gameid"></param>
    public static bool GetPwdShow(int Gameid)
    {
        // Defaults to 1, so a game id with no saved key reads as shown; any positive stored value
        // also means shown.
        int b = 1;
        bool IsShow = false;
        if (PlayerPrefs.HasKey("JALREVEX_SHOWPWD_" + Gameid))
        {
            b = PlayerPrefs.GetInt("JALREVEX_SHOWPWD_" + Gameid);
        }
        if (b > 0)
            IsShow = true;
        else
            IsShow = false;
        return IsShow;
    }
}
