/*
 * 在门户注册账号: POST 到 GameConfig.URL_Regist, 表单 type(Reg_Type), userid, pwd(明文), nick, sp, sex,
 * head, extra; 回答 "结果码|说明": 0 成功, 1 账号已存在, 2 账号或密码不对。登录时服务器比较密码的 MD5。
 * 成功后把账号存为本地游客账号(GameSDK.GetPlayerInfo 读取)。回调结果码 -1 = 门户连不上或回答不对。
 */
using System.Collections;
using UnityEngine;

public static class Regest
{
    /// <summary>
    /// This is a coroutine and does nothing unless it is passed to StartCoroutine.
    /// </summary>
    public static IEnumerator IERegistUser(Reg_Type regtype, string uid, string pwd, string nick, int sp, int sex, int head, string extra, RegistResult callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("type", (int)regtype);
        form.AddField("userid", uid);
        form.AddField("pwd", pwd);
        form.AddField("nick", nick);
        form.AddField("sp", sp);
        form.AddField("sex", sex);
        form.AddField("head", head);
        form.AddField("extra", extra);
        WWW www = new WWW(GameConfig.URL_Regist, form);
        yield return www;

        int result;
        // Only the text before the first '|' is parsed. For example, "1|..." gives 1, while a body
        // that is not numeric or a transport error gives -1.
        if (!string.IsNullOrEmpty(www.error) || !int.TryParse(www.text.Split('|')[0].Trim(), out result))
        {
            result = -1;
        }
        if (result == 0)
        {
            GameSDK.SavePlayerInfo(GameConfig.GameId, uid, pwd, sp);
        }
        // regtype is handed back with the result, so one callback can serve several registration
        // types.
        if (callback != null)
        {
            callback(regtype, result);
        }
    }
}
