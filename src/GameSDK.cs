/*
 * 平台相关的小工具: 平台判断, 退出, 打开网页, 账号格式检查, 本地保存的游客账号, 最大分辨率。
 */
using UnityEngine;

public static class GameSDK
{
    //手机/平板
    public static bool IsPad()
    {
        // Decided by platform only: true on the iOS and Android players, whatever the screen size.
        return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
    }

    public static bool IsWebPlayer()
    {
        return Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer;
    }

    public static void ExitApp()
    {
        Application.Quit();
    }

    public static void OpenNewURL(string url)
    {
        Application.OpenURL(url);
    }

    //网页版刷新页面
    public static void RefreshWeb()
    {
        Application.ExternalCall("location.reload");
    }

    //打开更新页面
    public static void OpenUpdate()
    {
        Application.OpenURL(GameConfig.PortalUrl + "update.html");
    }

    //账号: 4-16 位字母、数字或下划线
    public static bool CheckUserid(string userid)
    {
        // Length is checked before the characters; a null userid throws here rather than returning
        // false.
        if (userid.Length < 4 || userid.Length > 16) return false;
        foreach (char c in userid)
        {
            // Only ASCII letters, digits and underscore pass, so non-ASCII letters are rejected.
            if (!((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '_')) return false;
        }
        return true;
    }

    //密码: 6-16 位可见字符, 不含空格
    public static bool CheckPwd(string pwd)
    {
        if (pwd.Length < 6 || pwd.Length > 16) return false;
        foreach (char c in pwd)
        {
            // Rejects space, control characters and anything above '~', leaving only 0x21-0x7E.
            if (c <= ' ' || c > '~') return false;
        }
        return true;
    }

    //本地保存的游客账号; 没有时返回 false
    public static bool GetPlayerInfo(int gameId, ref string uid, ref string pwd, ref int sp)
    {
        // Only the uid key decides presence; a missing pwd or sp key comes back as an empty string
        // or 0.
        if (!PlayerPrefs.HasKey("JALREVEX_UID_" + gameId))
        {
            return false;
        }
        uid = PlayerPrefs.GetString("JALREVEX_UID_" + gameId);
        pwd = PlayerPrefs.GetString("JALREVEX_PWD_" + gameId);
        sp = PlayerPrefs.GetInt("JALREVEX_SP_" + gameId);
        return true;
    }

    public static void SavePlayerInfo(int gameId, string uid, string pwd, int sp)
    {
        PlayerPrefs.SetString("JALREVEX_UID_" + gameId, uid);
        PlayerPrefs.SetString("JALREVEX_PWD_" + gameId, pwd);
        PlayerPrefs.SetInt("JALREVEX_SP_" + gameId, sp);
        // Save writes to disk now instead of waiting for the application to exit.
        PlayerPrefs.Save();
    }

    //屏幕支持的最大分辨率, 优先宽高比接近 ratio 的
    public static Resolution GetMaxResolution(float ratio)
    {
        // Starts from the current screen size, which is what comes back when no listed resolution
        // beats it.
        Resolution best = new Resolution();
        best.width = Screen.width;
        best.height = Screen.height;
        bool found = false;
        foreach (Resolution r in Screen.resolutions)
        {
            // Fits if the aspect ratio is within 0.05 of ratio: for 1.5, 1440x960 fits and
            // 1280x720 (about 1.78) does not.
            bool fit = System.Math.Abs((float)r.width / r.height - ratio) < 0.05f;
            if (fit && (!found || r.width * r.height > best.width * best.height))
            {
                best = r;
                found = true;
            }
        }
        // With no fitting mode, take the largest area overall, but only if it is larger than the
        // current screen.
        if (!found)
        {
            foreach (Resolution r in Screen.resolutions)
            {
                if (r.width * r.height > best.width * best.height) best = r;
            }
        }
        return best;
    }
}
