/*
 * 在门户注册账号: POST 到 GameConfig.URL_Regist, 表单 type, userid, pwd(32位MD5), nick, sp, sex, head, code, gameid;
 * 回答 "结果码|说明", 0 = 成功。成功后把账号存为本地游客账号(GameSDK.GetPlayerInfo 读取)。
 * 回调的结果码: 0 成功, 其他 失败 (-1 = 门户连不上或回答不对)。
 */
using System.Collections;
using UnityEngine;

public static class Regest
{
    public static IEnumerator IERegistUser(Reg_Type regtype, string uid, string pwd, string nick, int sp, int sex, int head, string code, RegistResult callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("type", (int)regtype);
        form.AddField("userid", uid);
        form.AddField("pwd", MessageDate.JalrevexPwdMd5(pwd));
        form.AddField("nick", nick);
        form.AddField("sp", sp);
        form.AddField("sex", sex);
        form.AddField("head", head);
        form.AddField("code", code);
        form.AddField("gameid", GameConfig.GameId);
        WWW www = new WWW(GameConfig.URL_Regist, form);
        yield return www;

        int result = -1;
        if (string.IsNullOrEmpty(www.error) && www.text != null)
        {
            string[] info = www.text.Trim().Split('|');
            if (!int.TryParse(info[0], out result))
            {
                result = -1;
            }
        }
        if (result == 0)
        {
            GameSDK.SavePlayerInfo(GameConfig.GameId, uid, pwd, sp);
        }
        if (callback != null)
        {
            callback(regtype, result);
        }
    }
}
