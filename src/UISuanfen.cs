/*
 * Shows the end-of-hand settlement panel for the three seats and the short-lived gang-score labels
 * at each seat. Start caches the labels once, hides them and subscribes to the desk event.
 * ShowSuanfen fills and opens the panel. Its OK button, or the automatic close on a match table,
 * either sends 4_100 after a reconnect or resets the game locally. ShowGangfen works on its own:
 * it works out who pays whom for one gang, shows the nonzero amounts and hides them two seconds
 * after the latest call.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 结算窗口 (frmSuanfen) 和座位上的杠分 (lbGangfen0..2)
/// </summary>
public class UISuanfen : MonoBehaviour
{
    public bool needSend4_100 = false;      //关闭时发送 4_100 (断线重连后), 否则关闭时清桌

    GameObject frm;
    GameObject imgHuang;
    UILabel[] lbName = new UILabel[3];
    UILabel[] lbHu = new UILabel[3];
    UILabel[] lbScore = new UILabel[3];
    UILabel[] lbGang = new UILabel[3];
    GameObject[] imgDafei = new GameObject[3];
    UILabel[] lbGangfen = new UILabel[3];

    private static UISuanfen self = null;
    public static UISuanfen Self
    {
        get { return self; }
    }

    // Use this for initialization
    void Start()
    {
        if (self == null)
        {
            self = this;
        }
        frm = transform.FindChild("frmSuanfen").gameObject;
        imgHuang = frm.transform.FindChild("imgHuang").gameObject;
        for (int i = 0; i < 3; i++)
        {
            Transform p = frm.transform.FindChild("player" + i);
            lbName[i] = p.FindChild("lbName").GetComponent<UILabel>();
            lbHu[i] = p.FindChild("lbHu").GetComponent<UILabel>();
            lbScore[i] = p.FindChild("lbScore").GetComponent<UILabel>();
            lbGang[i] = p.FindChild("lbGang").GetComponent<UILabel>();
            imgDafei[i] = p.FindChild("imgDafei").gameObject;
            lbGangfen[i] = transform.FindChild("lbGangfen" + i).GetComponent<UILabel>();
            lbGangfen[i].gameObject.SetActiveRecursively(false);
        }
        UIEventListener.Get(frm.transform.FindChild("btnOK").gameObject).onClick = btnOK_OnClick;
        frm.SetActiveRecursively(false);
        MessageLogic.event_Desk += MessageLogic_event_Desk;
    }

    // 比赛桌一局结束后自动准备下一局(G_SuanFenOverState 8): 结算还开着就像确定那样关掉并清桌; 重连后的 4_100 不再发(它的回复会清掉新的一局)
    void MessageLogic_event_Desk(int type, string desc)
    {
        if (type == (int)DeskEnum.Zhunbei && MessageLogic.G_SuanFenOverState == 8 && frm.active)
        {
            needSend4_100 = false;
            btnOK_OnClick(null);
        }
    }

    /// <summary>
    /// 显示结算, sf 为 null 或没有人胡时为荒庄
    /// </summary>
    public void ShowSuanfen(RetSuanfen sf, bool huang)
    {
        // With sf null the draw mark shows and each seat gets its nick from Desk.Players and a
        // score of 0. With sf present but ishuangzhuang set, the mark also shows, and the scores
        // are still filled from sf.
        huang = huang || sf == null || sf.ishuangzhuang;
        frm.SetActiveRecursively(true);
        imgHuang.SetActiveRecursively(huang);
        CNString cn = GameString.cnString;
        for (int i = 0; i < 3; i++)
        {
            if (sf == null)
            {
                lbName[i].text = Desk.Players[i].Nick;
                lbHu[i].text = string.Empty;
                lbScore[i].text = "0";
                lbGang[i].text = string.Empty;
                imgDafei[i].SetActiveRecursively(false);
                continue;
            }
            List<string> hu = new List<string>(sf.aniString[i]);
            // A seat that discarded the winning tile gets the extra tag only if it did not win
            // itself.
            if (sf.isdianpao && sf.dianpao == i && !sf.WinerIndex.Contains((byte)i))
            {
                hu.Add(cn.Sf_fangcong);
            }
            lbName[i].text = sf.userNames[i];
            lbHu[i].text = string.Join(" ", hu.ToArray());
            lbScore[i].text = Signed(sf.defen[i]);
            lbGang[i].text = cn.Sf_gangqian + " " + Signed(sf.gangfen[i]);
            imgDafei[i].SetActiveRecursively(sf.isdafei[i]);
        }
    }

    /// <summary>
    /// Positive values get a plus sign, while zero and negatives print as they are: 40 gives +40, 0
    /// gives 0, -20 gives -20.
    /// </summary>
    static string Signed(long val)
    {
        return val > 0 ? "+" + val : val.ToString();
    }

    void btnOK_OnClick(GameObject obj)
    {
        frm.SetActiveRecursively(false);
        // After a reconnect the button only sends 4_100 and skips the local reset. The flag is
        // cleared first, so the next close takes the reset path.
        if (needSend4_100)
        {
            needSend4_100 = false;
            GameMsg.Self.SendMsg_4_100();   //回复 2 时清桌
            return;
        }
        // Otherwise the local game state is reset, and the operation panel opens only when
        // OnGameOver returns 0.
        GameRun.Self.G_Init();
        if (MessageLogic.OnGameOver() == 0)
        {
            UIMainOper.Self.ShowGameOper(2);
        }
    }

    /// <summary>
    /// 杠分: 明杠 放杠者付 2 份, 暗杠 其他两家各付 2 份, 补杠 其他两家各付 1 份 (份 = 底金 * 财富倍率)
    /// </summary>
    public void ShowGangfen(byte player, PaiOper oper, byte hold, int fangjiandijing)
    {
        // d is one share. With fangjiandijing 10 and CaifuPower 1, a concealed gang by seat 0
        // gives -20 to seats 1 and 2 and +40 to seat 0. An exposed gang by seat 0 on a tile
        // discarded by seat 2 gives +20, 0, -20.
        long d = fangjiandijing * GameRun.Self.CaifuPower;
        long[] fen = new long[3];
        for (int i = 0; i < 3; i++)
        {
            if (i == player)
            {
                continue;
            }
            if (oper == PaiOper.OPER_MGANG)
            {
                // Only the owner of the current discard pays. With no current discard nobody pays,
                // and the gang player's amount stays 0.
                if (PaiArr.CurrDachupai != null && PaiArr.CurrDachupai.Owner == i)
                {
                    fen[i] = -2 * d;
                }
            }
            else
            {
                fen[i] = oper == PaiOper.OPER_AGANG ? -2 * d : -d;
            }
            // The gang player's amount is the negated sum of the others', so the three values
            // always add up to zero.
            fen[player] -= fen[i];
        }
        for (int i = 0; i < 3; i++)
        {
            lbGangfen[i].text = Signed(fen[i]);
            lbGangfen[i].gameObject.SetActiveRecursively(fen[i] != 0);
        }
        // Cancelling the pending hide first lets a gang shortly after another keep its labels for
        // the full two seconds.
        CancelInvoke("HideGangfen");
        Invoke("HideGangfen", 2f);
    }

    void HideGangfen()
    {
        for (int i = 0; i < 3; i++)
        {
            lbGangfen[i].gameObject.SetActiveRecursively(false);
        }
    }
}
