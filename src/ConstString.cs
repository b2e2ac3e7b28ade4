/*
 * Holds the lobby's interface strings as public fields filled by XML deserialization, plus a
 * static array of coin names. Constring builds the single instance on first read from the text
 * that ResHelper.ChinestString returns, and every later read gets that same cached object.
 */
using UnityEngine;

// 界面字符串, 文字在 Resources/Chinese/chineseString.xml
public class ConstString
{
    /// <summary>
    /// Three names; any index outside 0-2 throws IndexOutOfRangeException.
    /// </summary>
    public static string[] CoinName = new string[] { "金币", "奖券", "元宝" };

    /// <summary>
    /// Cached instance; stays null until the first read of Constring.
    /// </summary>
    private static ConstString constring;
    public static ConstString Constring
    {
        get
        {
            if (constring == null)
            {
                constring = XMlDesSer.XmlDeserialize<ConstString>(ResHelper.ChinestString().text);
            }
            return constring;
        }
    }

    public string strChuanKou;
    public string strQuanPing;
    public string strTipExitApp;
    public string strLoginTip1;
    public string strLoginTip2;
    public string strLoginTip3;
    public string strLoginTip4;
    public string strLoginTip5;
    public string strLoginTip6;
    public string strLoginTip7;
    public string strLoginTip8;
    public string strLoginTip11;
    public string strLoginTip12;
    public string strLoginTip13;
    public string strLoginTip14;
    public string strDiBaoTip1;
    public string strDiBaoTip2;
    public string strDiBaoTip3;
    public string strBaoMingChengGong;
    public string strQuXiaoBaoMingChengGong;
    public string strMatchTip1;
    public string strMatchTip2;
    public string strMatchTip3;
    public string strMatchTip4;
    public string strMatchTip5;
    public string strMatchTip6;
    public string strMatchTip7;
    public string strMatchTip8;
    public string strMatchTip9;
}
