/*
 * Register window, registered as "Regeist" (starts hidden; opened by the Login window's register
 * button). Scene: children InputUName, InputPwd, InputNick (UIInput), LabelTip (UILabel), btnOK
 * and btnClose (buttons). btnOK registers the account at the portal (Regest.IERegistUser); on
 * success the window closes and the Login window's id and password are filled in.
 */
using UnityEngine;

public class UIFrmRegeist : UIWindows
{
    const string strRegFail = "注册失败,错误码:";

    UIInput inputUserid;
    UIInput inputPwd;
    UIInput inputNick;
    UILabel labelTip;
    string m_userid;
    string m_pwd;

    public override void OnAwake()
    {
        base.OnAwake();
        inputUserid = transform.FindChild("InputUName").GetComponent<UIInput>();
        inputPwd = transform.FindChild("InputPwd").GetComponent<UIInput>();
        inputNick = transform.FindChild("InputNick").GetComponent<UIInput>();
        labelTip = transform.FindChild("LabelTip").GetComponent<UILabel>();
        UIEventListener.Get(transform.FindChild("btnOK").gameObject).onClick = btnOK_OnClick;
        UIEventListener.Get(transform.FindChild("btnClose").gameObject).onClick = btnClose_OnClick;
        SetVisible(false, false);
    }

    void btnOK_OnClick(GameObject obj)
    {
        string userid = inputUserid.text.ToLower().Trim();
        string pwd = inputPwd.text;
        string nick = inputNick.text.Trim();
        if (userid.Length < 1)
        {
            labelTip.text = ConstString.Constring.strLoginTip2;
            return;
        }
        if (pwd.Length < 1)
        {
            labelTip.text = ConstString.Constring.strLoginTip3;
            return;
        }
        if (!GameSDK.CheckUserid(userid))
        {
            labelTip.text = ConstString.Constring.strLoginTip4;
            return;
        }
        if (!GameSDK.CheckPwd(pwd))
        {
            labelTip.text = ConstString.Constring.strLoginTip5;
            return;
        }
        if (nick.Length < 1)
        {
            nick = userid;
        }
        m_userid = userid;
        m_pwd = pwd;
        labelTip.text = string.Empty;
        UIHall.static_UIHall.StartCoroutine(Regest.IERegistUser(Reg_Type.REG_EMAIL, userid, pwd, nick, GameConfig.GameCurrSP, 0, 0, "0", RegCallBack));
    }

    void RegCallBack(Reg_Type regtype, int result)
    {
        if (result == 0)
        {
            UIFrmLogin.uiinputUserid.text = m_userid;
            UIFrmLogin.uiinputPwd.text = m_pwd;
            SetVisible(false, false);
        }
        else
        {
            labelTip.text = strRegFail + result;
        }
    }

    void btnClose_OnClick(GameObject obj)
    {
        SetVisible(false, false);
    }
}
