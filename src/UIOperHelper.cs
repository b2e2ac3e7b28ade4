/*
 * Drives the on-screen action panel of a mahjong table. CheckOper waits for MJHelper.IsAskingHu to
 * clear, then draws one button per kind of operation found in MJHelper.CurrOper and starts a
 * countdown through UIDaojishi. Button handlers and tile clicks send the chosen operation and tile
 * through GameMsg.Self.SendMsg_4_21; pass, time-out and a skipped hu can also send OPER_GUO when
 * flgSendGuo was set by the latest CheckOper. Hovering tiles or buttons tints the matching tiles
 * in GameRun.Self.playerHandsPai, and leaving restores them. CanhuBtns shows a tweened panel of
 * winning tiles for each player 0 to 2, and the Liang/Anpu handlers switch the hand into a
 * selection mode; Start must run first because it fills every cached array the other methods
 * index.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 麻将显示屏
/// </summary>
public class UIOperHelper : MonoBehaviour
{
    /// <summary>
    /// Singleton instance: Start sets it only while it is still null, so the first started instance
    /// wins and Self returns null before any Start has run.
    /// </summary>
    private static UIOperHelper self = null;
    /// <summary>
    /// Indexed by fixed slot: 0 to 3 are the per-kind buttons ShowOper sets from operFlgs, 4 is
    /// shown whenever any operation exists and gates sm_guo_click, 5 is the option picker, 6 the
    /// Liang button, 7 the panel filled from operLiangPaiArr and 8 the Liang/Anpu prompt, so at
    /// least nine entries are needed.
    /// </summary>
    public Transform[] OperBtns;
    /// <summary>
    /// Slots 0 to 2 are per-player buttons and slots 3 to 5 the matching tile panels for players 0
    /// to 2; Start reads back1/back2 children and a UITweener from each panel.
    /// </summary>
    public Transform[] CanhuBtns;
    /// <summary>
    /// Per-player images, shown together with that player's button in playcanhuBtnani and hidden
    /// again by Init.
    /// </summary>
    public Transform[] Imgni;
    public UILabel zhaHuAni;
    /// <summary>
    /// One tweener per player panel; Play(true) and Play(false) run it in opposite directions,
    /// alternated by the sm_canhuN_click handlers.
    /// </summary>
    private UITweener[] frmtweenerani = new UITweener[3];
    /// <summary>
    /// Panel positions and scales captured in Start so Init can undo whatever the tweens left
    /// behind.
    /// </summary>
    private Vector3[] vecbtn = new Vector3[3];
    private Vector3[] scabtn = new Vector3[3];
    /// <summary>
    /// Winning-tile lists per player; an empty list means that player's panel has not been started,
    /// which is what ShowcanhuBtn tests.
    /// </summary>
    public List<byte>[] Allhuarr = new List<byte>[3];
    /// <summary>
    /// Toggle state for each player's panel button, flipped on every click and reset to false by
    /// Init.
    /// </summary>
    private bool[] iscanhu = new bool[3];
    // 用于存储所有吃碰杠牌的数组(显示用)
    private Majiang[] operPaiArr;
    /// <summary>
    /// The two backdrop sprites of the picker panel, resized to the tile row's width by
    /// ShowOperSelect.
    /// </summary>
    private UISprite[] operKuangArr = new UISprite[2];
    //用于存储梁倒的牌
    private bool Liangdaoing = false;
    /// <summary>
    /// Tile pool under OperBtns[7]; Init clears ISelected on each, and sm_guo_click does the same
    /// when leaving Liang mode.
    /// </summary>
    private Majiang[] operLiangPaiArr;
    private UISprite[] operLiangKuangArr = new UISprite[2];
    /// <summary>
    /// Per-player tile pools and backdrop pairs for the winning-tile panels, built in Start from
    /// CanhuBtns[3] to CanhuBtns[5].
    /// </summary>
    private List<Majiang>[] hupaiArr = new List<Majiang>[3];
    private List<UISprite>[] hukuangArr = new List<UISprite>[3];
    /// <summary>
    /// Prompt used in Liang mode; its text is set to Liang_xuanze or Liang_dachu depending on which
    /// branch is taken.
    /// </summary>
    public UILabel LiangLabel;
    // 牌显示的左上角位置
    private Vector3 Offset = new Vector3(-80, 0, 0);
    /// <summary>
    /// Holds the argument of the latest CheckOper; pass, time-out and a skipped hu send OPER_GUO
    /// only when it is true.
    /// </summary>
    private bool flgSendGuo;
    public static UIOperHelper Self
    {
        get { return self; }
    }
    void Start()
    {
        // Scale changes from UIPad arrive through this subscription.
        UIPad.initScreenEvents += UIPad_initScreenEvents;
        if (self == null)
        {
            self = this;
        }
        // 注册牌视角控件
        operPaiArr = OperBtns[5].GetComponentsInChildren<Majiang>();
        operKuangArr[0] = OperBtns[5].FindChild("back1").GetComponent<UISprite>();
        operKuangArr[1] = OperBtns[5].FindChild("back2").GetComponent<UISprite>();
        operLiangPaiArr = OperBtns[7].GetComponentsInChildren<Majiang>();
        operLiangKuangArr[0] = OperBtns[7].FindChild("back1").GetComponent<UISprite>();
        operLiangKuangArr[1] = OperBtns[7].FindChild("back2").GetComponent<UISprite>();
        for (int i = 0; i < 3; i++)
        {
            hupaiArr[i] = new List<Majiang>();
            hukuangArr[i] = new List<UISprite>();
            // Every Majiang under a panel becomes one slot, so ShowhuSelect can display at most as
            // many winning tiles as this panel has Majiang children.
            Majiang[] m = CanhuBtns[i+3].GetComponentsInChildren<Majiang>();
            for (int k = 0; k < m.Length; k++)
            {
                hupaiArr[i].Add(m[k]);
            }
            hukuangArr[i].Add(CanhuBtns[i+3].FindChild("back1").GetComponent<UISprite>());
            hukuangArr[i].Add(CanhuBtns[i+3].FindChild("back2").GetComponent<UISprite>());
            frmtweenerani[i] = CanhuBtns[i+3].GetComponent<UITweener>();
            // The tween is played in the false direction before the panel and button are hidden.
            frmtweenerani[i].Play(false);
            CanhuBtns[i+3].gameObject.SetActiveRecursively(false);
            CanhuBtns[i].gameObject.SetActiveRecursively(false);
        }
        zhaHuAni.gameObject.SetActiveRecursively(false);
        for (int j = 0; j < 3; j++)
        {
            Allhuarr[j] = new List<byte>();
            // Captured after the Play(false) above; these become the values Init restores.
            vecbtn[j] = CanhuBtns[j + 3].localPosition;
            scabtn[j] = CanhuBtns[j + 3].localScale;
        }
            
        // 注册牌点击事件
        Majiang.uipaiClick += this.Majiang_paiClick;
        // The click, mouse-in and mouse-out events are static on Majiang, so any Majiang raising
        // them reaches these handlers, which look up MJHelper.CurrOper by the tile's Owner.
        Majiang.uipaiMouseIn += new paiEvents(Majiang_uipaiMouseIn);
        Majiang.uipaiMouseOut += new paiEvents(Majiang_uipaiMouseOut);
        // Starts with every OperBtns entry hidden.
        Hide();
    }

    /// <summary>
    /// The 16:9, 5:3, 16:10 and 3:2 groups scale the panel by 1.5, 4:3 scales it by 1.2, and any
    /// other type leaves the current scale.
    /// </summary>
    private void UIPad_initScreenEvents(ScreenType stype)
    {
        switch (stype)
        {
            // 16:9
            case ScreenType.Maybe_16x9:
            case ScreenType.Maybe_5x3:
            case ScreenType.Maybe_16x10:
            case ScreenType.Maybe_3x2:
                transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                break;
            // 4:3
            case ScreenType.Maybe_4x3:
                transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                break;
            default:
                break;
        }
    }
    //重置牌
    public void Init()
    {
        // Clears selection on the Liang pool and hides all CanhuBtns entries. It then restores
        // each player panel to its Start position and scale and empties Allhuarr, so ShowcanhuBtn
        // can start that player again.
        foreach (Majiang mj in operLiangPaiArr)
        {
            mj.ISelected = false;
        }
        foreach (Transform t in CanhuBtns)
        {
            t.gameObject.SetActiveRecursively(false);
        }
        for (int i = 0;i<3;i++)
        {
            frmtweenerani[i].Reset();
            // Allhuarr[i] may be the very list object a caller passed to ShowcanhuBtn, so Clear
            // empties that caller's list too.
            Allhuarr[i].Clear();
            Imgni[i].gameObject.SetActiveRecursively(false);
            CanhuBtns[i + 3].localPosition = vecbtn[i];
            CanhuBtns[i + 3].localScale = scabtn[i];
            iscanhu[i] = false;
        }
    }

    /// <summary>
    /// (触发网络通讯)玩家点击牌进行的事件
    /// </summary>
    /// <param name="mj">被点击的牌</param>
    void Majiang_paiClick(Majiang mj)
    {
        // mj.Owner is an index into MJHelper.CurrOper set by ShowOperSelect, so a click on picker
        // tile with Owner 2 sends CurrOper[2].Oper with CurrOper[2].Pai.
        GameMsg.Self.SendMsg_4_21(MJHelper.CurrOper[mj.Owner].Oper, MJHelper.CurrOper[mj.Owner].Pai);
        // Restores the normal color of the tiles this option highlighted on hover before the
        // panels close.
        GameRun.Self.playerHandsPai.FindOperPaiChangecol(MJHelper.CurrOper[mj.Owner].Pai, MJHelper.CurrOper[mj.Owner].Oper, false);
        Hide();
        UIDaojishi.Self.Hide();
    }

    void Majiang_uipaiMouseIn(Majiang mj)
    {
        // Tints the hand tiles involved in the hovered option.
        GameRun.Self.playerHandsPai.FindOperPaiChangecol(MJHelper.CurrOper[mj.Owner].Pai, MJHelper.CurrOper[mj.Owner].Oper, true);
    }
    void Majiang_uipaiMouseOut(Majiang mj)
    {
        // Leaves the tint in place for tiles recorded in GameRun.Self.Anpu, or while Liangdao[0]
        // is set, so moving the mouse out does not undo those states.
        if (!GameRun.Self.Anpu.Contains(mj.PaiVal) && !GameRun.Self.Liangdao[0])
        {
            GameRun.Self.playerHandsPai.FindOperPaiChangecol(MJHelper.CurrOper[mj.Owner].Pai, MJHelper.CurrOper[mj.Owner].Oper, false);
        }
    }

    /// <summary>
    /// 检查是可进行的操作
    /// </summary>
    /// <param name="flgdachu">true - 则结束后自动回复到摸牌状态; 反之 则不会自动回复到摸牌状态</param>
    public void CheckOper(bool flgdachu)
    {
        // Runs as a coroutine so the check can wait for MJHelper.IsAskingHu without blocking the
        // frame.
        StartCoroutine(checkOper(flgdachu));
    }
    /// <summary>
    /// 倒计时到0，默认“过”
    /// </summary>
    public void DaojishiOver()
    {
        // Time-out goes through the same handler as the button, so it has no effect unless
        // OperBtns[4] is showing.
        sm_guo_click();
    }
    /// <summary>
    /// 是否有需要的操作
    /// </summary>
    /// <param name="flgdachu"> </param>
    private System.Collections.IEnumerator checkOper(bool flgdachu)
    {
        // Yielding a plain value makes Unity resume on the next frame, so this polls once per
        // frame until the hu query ends; one more frame passes before CurrOper is read.
        while (MJHelper.IsAskingHu)
        {
            yield return 3;
        }
        yield return 3;
        // Stored before the branch because the button handlers read it long after this coroutine
        // has ended.
        flgSendGuo = flgdachu;
        List<OPERRet> ret = MJHelper.CurrOper;
        if (ret.Count > 0)
        {
            ShowOper(ret);
            // The 8-second countdown starts only when the hand cannot discard right now.
            if (!GameRun.Self.playerHandsPai.CanChupai)
            {
                UIDaojishi.Self.ShowOper(1, 8f);
            }
        }
        else if (flgSendGuo)
        {
            // With nothing to offer and flgdachu true, a pass is sent at once so play moves on
            // without waiting for the player.
            GameMsg.Self.SendMsg_4_21(PaiOper.OPER_GUO, 0);
        }

    }
    /// <summary>
    /// 显示可操作步骤    
    /// </summary>
    /// <param name="ret"> </param>
    private void ShowOper(List<OPERRet> ret)
    {
        // Slots 0 to 3 and 6 mirror OperBtns; slot 4 is set for any non-empty list, and slot 5 is
        // never set here.
        bool[] operFlgs = new bool[7];
        if (ret.Count > 0)
        {
            // btnChi plays for any available operation, and btnHu also plays when a hu is among
            // them.
            SoundHelper.Self.PlaySound("btnChi", SoundType.uiSound);
            operFlgs[4] = true;
            foreach (OPERRet o in ret)
            {
                // Kinds are grouped: three chi variants share slot 0 and five gang-like kinds
                // share slot 2, while BUHUA, TING, JIABEI and unknown kinds add no button.
                switch (o.Oper)
                {
                    case PaiOper.OPER_CHI_L:
                    case PaiOper.OPER_CHI_M:
                    case PaiOper.OPER_CHI_R:
                        operFlgs[0] = true;
                        break;
                    case PaiOper.OPER_PENG:
                        operFlgs[1] = true;
                        break;
                    case PaiOper.OPER_MGANG:
                    case PaiOper.OPER_BGANG:
                    case PaiOper.OPER_AGANG:
                    case PaiOper.OPER_PIZI:
                    case PaiOper.OPER_LAIZIG:
                        operFlgs[2] = true;
                        break;
                    case PaiOper.OPER_BUHUA:
                        break;
                    case PaiOper.OPER_TING:
                        break;
                    case PaiOper.OPER_JIABEI:
                        break;
                    case PaiOper.OPER_HU:
                        SoundHelper.Self.PlaySound("btnHu", SoundType.uiSound);
                        operFlgs[3] = true;
                        break;
                    case PaiOper.OPER_LIANGDAO:
                        operFlgs[6] = true;
                        break;
                    default:
                        break;
                }
            }
            // Buttons are placed from slot 4 down to 0, each 80 units further left. With chi and
            // hu available, slot 4 lands at x 0, slot 3 at -80 and slot 0 at -160, and a Liang
            // button would then take the next place at -240.
            int i = 0;
            for (int j = 4; j > -1; j--)
            {
                if (operFlgs[j])
                {
                    OperBtns[j].localPosition = Offset * i++;
                    OperBtns[j].gameObject.SetActiveRecursively(true);
                }
            }
            if (operFlgs[6])
            {
                OperBtns[6].localPosition = Offset * i++;
                OperBtns[6].gameObject.SetActiveRecursively(true);
            }
        }
    }
    /// <summary>
    /// 隐藏显示屏
    /// </summary>
    public void Hide()
    {
        // Hides every OperBtns slot, including the pickers and the Liang panels.
        foreach (Transform t in OperBtns)
        {
            t.gameObject.SetActiveRecursively(false);
        }
    }
    /// <summary>
    /// 是否显示听牌操作按钮
    /// </summary>
    /// <param name="ting">true-显示按钮；反之-不显示</param>
    public void ShowTingBtn(bool ting)
    {
        // Shows or hides only OperBtns[6]; the other buttons are left as they are.
        OperBtns[6].gameObject.SetActiveRecursively(ting);
    }
    /// <summary>
    /// 是否显示全天胡按钮
    /// </summary>
    /// <param name="canhu">是否显示</param>
    /// <param name="playerIndex">哪一家的按钮</param>
    /// <param name="huarr">包含可胡的牌的所有集合（用于玩家手动显示胡牌集合）</param>
    public void ShowcanhuBtn(bool canhu, byte playerIndex, List<byte> huarr)
    {
        // Only the first true call per player takes effect: once Allhuarr holds tiles, later lists
        // are ignored until Init clears it. The list is stored by reference, and ShowhuSelect
        // later sorts it in place.
        if (canhu)
        {
            if (Allhuarr[playerIndex].Count == 0)
            {
                Allhuarr[playerIndex] = huarr;
                StartCoroutine(playcanhuBtnani(playerIndex));
            }
            
        }
        else
        {
            // Hiding closes both the player's button and that player's tile panel three slots
            // later.
            CanhuBtns[playerIndex].gameObject.SetActiveRecursively(false);
            CanhuBtns[playerIndex + 3].gameObject.SetActiveRecursively(false);
        }
    }
    private System.Collections.IEnumerator playcanhuBtnani(byte playerIndex)
    {
        // Player 0's tiles are not drawn here; they are drawn when its button is clicked. Players
        // 1 and 2 get their tiles drawn first, and their button and image appear 1.5 seconds
        // later. Indexes above 2 change nothing.
        if (playerIndex == 0)
        {
            CanhuBtns[playerIndex + 3].active = true;
            frmtweenerani[playerIndex].Play(true);
            Imgni[playerIndex].gameObject.SetActiveRecursively(true);
            CanhuBtns[playerIndex].gameObject.SetActiveRecursively(true);
        }
        else if (playerIndex == 1)
        {
            //下家全天胡
            ShowhuSelect(Allhuarr[1], 1);
            // The delay leaves the tile row on screen by itself before the button and image are
            // shown.
            yield return new WaitForSeconds(1.5f);
            Imgni[playerIndex].gameObject.SetActiveRecursively(true);
            frmtweenerani[playerIndex].Play(true);
            CanhuBtns[playerIndex].gameObject.SetActiveRecursively(true);              
        }
        else if (playerIndex == 2)
        {
            ShowhuSelect(Allhuarr[2], 2);
            yield return new WaitForSeconds(1.5f);
            Imgni[playerIndex].gameObject.SetActiveRecursively(true);
            frmtweenerani[playerIndex].Play(true);
            CanhuBtns[playerIndex].gameObject.SetActiveRecursively(true);
        }
    }
    #region Button click events

    /// <summary>
    /// 胡1
    /// </summary>
    private void sm_canhu0_click()
    {
        // The first click draws the player's winning tiles and runs the tween in the false
        // direction; the next click runs it the other way, alternating through iscanhu.
        if (!iscanhu[0])
        {
            ShowhuSelect(Allhuarr[0],0);
            frmtweenerani[0].Play(false);
            iscanhu[0] = true;
        }
        else
        {
            frmtweenerani[0].Play(true);
            iscanhu[0] = false;
        }
    }
    /// <summary>
    /// 胡2
    /// </summary>
    private void sm_canhu1_click()
    {
        // Same toggle as sm_canhu0_click, for player 1.
        if (!iscanhu[1])
        {
            ShowhuSelect(Allhuarr[1],1);
            frmtweenerani[1].Play(false);
            iscanhu[1] = true;
        }
        else
        {
            frmtweenerani[1].Play(true);
            iscanhu[1] = false;
        }
    }
    /// <summary>
    /// 胡3
    /// </summary>
    private void sm_canhu2_click()
    {
        // Same toggle as sm_canhu0_click, for player 2.
        if (!iscanhu[2])
        {
            ShowhuSelect(Allhuarr[2],2);
            frmtweenerani[2].Play(false);
            iscanhu[2] = true;
        }
        else
        {
            iscanhu[2] = false;
            frmtweenerani[2].Play(true);
        }
    }

    /// <summary>
    /// 吃
    /// </summary>
    private void sm_chi_click()
    {
        // Collects the CurrOper indexes of all chi variants: two or more open the picker so the
        // player can choose, exactly one is sent directly, and none does nothing.
        List<OPERRet> operArr = MJHelper.CurrOper;
        if (operArr.Count > 0)
        {
            List<int> idxs = new List<int>();
            for (int i = 0; i < operArr.Count; i++)
            {
                if (operArr[i].Oper == PaiOper.OPER_CHI_L || operArr[i].Oper == PaiOper.OPER_CHI_M || operArr[i].Oper == PaiOper.OPER_CHI_R)
                {
                    idxs.Add(i);
                }
            }
            // 多个吃
            if (idxs.Count > 1)
            {
                ShowOperSelect(idxs, true);
            }
            // 如果只有一个吃，则直接吃
            else if (idxs.Count == 1)
            {
                // Hover tints from the button are restored before the choice is sent.
                GameRun.Self.playerHandsPai.FindPaiHuanyuan();
                GameMsg.Self.SendMsg_4_21(operArr[idxs[0]].Oper, operArr[idxs[0]].Pai);
                Hide();
            }
        }
    }
    /// <summary>
    /// 碰
    /// </summary>
    private void sm_peng_click()
    {
        List<OPERRet> operArr = MJHelper.CurrOper;
        if (operArr.Count > 0)
        {
            // Sends only the first peng entry; the panels and countdown close even when no peng is
            // found.
            for (int i = 0; i < operArr.Count; i++)
            {
                if (operArr[i].Oper == PaiOper.OPER_PENG)
                {
                    GameRun.Self.playerHandsPai.FindPaiHuanyuan();
                    GameMsg.Self.SendMsg_4_21(operArr[i].Oper, operArr[i].Pai);
                    break;
                }
            }
        }
        Hide();
        UIDaojishi.Self.Hide();
    }
    /// <summary>
    /// 杠
    /// </summary>
    private void sm_gang_click()
    {
        // Same selection rule as sm_chi_click over MGANG, BGANG, AGANG, PIZI and LAIZIG entries,
        // but the picker shows one tile per option instead of a run of three.
        List<OPERRet> operArr = MJHelper.CurrOper;
        if (operArr.Count > 0)
        {
            List<int> idxs = new List<int>();
            for (int i = 0; i < operArr.Count; i++)
            {
                if (operArr[i].Oper == PaiOper.OPER_LAIZIG || operArr[i].Oper == PaiOper.OPER_BGANG || operArr[i].Oper == PaiOper.OPER_AGANG || operArr[i].Oper == PaiOper.OPER_PIZI || operArr[i].Oper == PaiOper.OPER_MGANG)
                {
                    idxs.Add(i);
                }
            }
            // 多个杠
            if (idxs.Count > 1)
            {
                ShowOperSelect(idxs, false);
            }
            // 如果只有一个杠，则直接杠
            else if (idxs.Count == 1)
            {
                GameRun.Self.playerHandsPai.FindPaiHuanyuan();
                GameMsg.Self.SendMsg_4_21(operArr[idxs[0]].Oper, operArr[idxs[0]].Pai);
                Hide();
                UIDaojishi.Self.Hide(); 
            }
        }
    }
    /// <summary>
    /// 胡
    /// </summary>
    private void sm_hu_click()
    {
        List<OPERRet> operArr = MJHelper.CurrOper;
        // When MJHelper.flgIsZahu is set, choosing hu sends nothing and plays the zhaHuAni
        // animation instead.
        bool flgZhahu = false;
        if (operArr.Count > 0 )
        {
            for (int i = 0; i < operArr.Count; i++)
            {
                if (operArr[i].Oper == PaiOper.OPER_HU)
                {
                    if (!MJHelper.flgIsZahu)
                    {
                        GameMsg.Self.SendMsg_4_21(operArr[i].Oper, operArr[i].Pai);
                    }
                    else
                    {
                        zhaHuAni.gameObject.SetActiveRecursively(true);
                        StartCoroutine(playZhahuAni());
                        flgZhahu = true;
                    }
                    break;
                }
            }
        }
        Hide();
        UIDaojishi.Self.Hide();
        // After that animation starts, the last CurrOper entry is removed. If none remain, a pass
        // is sent when flgSendGuo allows it; otherwise the remaining operations are shown again.
        if (flgZhahu)
        {
            operArr.RemoveAt(operArr.Count - 1);
            if (operArr.Count == 0)
            {
                if (flgSendGuo)
                    GameMsg.Self.SendMsg_4_21(PaiOper.OPER_GUO, 0);
                UIDaojishi.Self.Hide();
            }
            else
            {
                ShowOper(operArr);
            }
        }
    }
    /// <summary>
    /// 过
    /// </summary>
    private void sm_guo_click()
    {
        // Acts only while slot 4 is showing, which ShowOper turns on whenever any operation
        // exists.
        if (OperBtns[4].gameObject.active)
        {
            // With MJHelper.dianpao set, passing also clears GameRun.Self.canhu.
            if (MJHelper.dianpao)
            {
                GameRun.Self.canhu = false;
            }
            if (UIDaojishi.Self.currOperType == 1)
            {
                UIDaojishi.Self.Hide();
            }
            if (flgSendGuo)
            {
                GameMsg.Self.SendMsg_4_21(PaiOper.OPER_GUO, 0);
            }
            // In Liang mode, passing undoes it: hand tiles get their events and color back, all
            // selections clear, canliangdao is reset and every LIANGDAO entry is removed from
            // CurrOper.
            if (GameRun.Self.canliangdao)
            {
                GameRun.Self.isliangpaiing = false;
                GameRun.Self.isAnpuing = false;
                foreach (Majiang mj in GameRun.Self.playerHandsPai.MyPaiArr)
                {
                    if (mj.Visible)
                    {
                        mj.EventsEnable = true;
                        mj.ReColor();
                    }
                    if (mj.ISelected)
                    {
                        mj.ISelected = false;
                    }
                }
                foreach (Majiang mj in operLiangPaiArr)
                {
                    mj.ISelected = false;
                }
                GameRun.Self.canliangdao = false;
                List<OPERRet> operArr = MJHelper.CurrOper;
                operArr.RemoveAll(o => o.Oper == PaiOper.OPER_LIANGDAO);
                // Operations still pending are drawn again and the countdown keeps running,
                // because this branch returns before UIDaojishi.Self.Hide.
                if (operArr.Count > 0)
                {
                    Hide();
                    ShowOper(operArr);
                    return;
                }
            }
            Hide();
            UIDaojishi.Self.Hide();
        }
    }
    #endregion

    #region buttonMouseIn and MouseOut
    /// <summary>
    /// A chi preview appears only when there is exactly one chi option; with several, the picker
    /// tiles handle hover.
    /// </summary>
    private void sm_chi_MouseIn()
    {
        List<OPERRet> operArr = MJHelper.CurrOper;
        if (operArr.Count > 0)
        {
            List<int> idxs = new List<int>();
            for (int i = 0; i < operArr.Count; i++)
            {
                if (operArr[i].Oper == PaiOper.OPER_CHI_L || operArr[i].Oper == PaiOper.OPER_CHI_M || operArr[i].Oper == PaiOper.OPER_CHI_R)
                {
                    idxs.Add(i);
                }
            }
            if (idxs.Count == 1)
            {
                GameRun.Self.playerHandsPai.FindOperPaiChangecol(operArr[idxs[0]].Pai, operArr[idxs[0]].Oper, true);
            }
        }
    }
    private void sm_peng_MouseIn()
    {
        List<OPERRet> operArr = MJHelper.CurrOper;
        if (operArr.Count > 0)
        {
            // Unlike the chi and gang previews, every peng entry is highlighted.
            for (int i = 0; i < operArr.Count; i++)
            {
                if (operArr[i].Oper == PaiOper.OPER_PENG)
                {
                    GameRun.Self.playerHandsPai.FindOperPaiChangecol(operArr[i].Pai, operArr[i].Oper, true);
                }
            }
        }
    }
    private void sm_gang_MouseIn()
    {
        // A gang preview appears only when exactly one gang-like option exists.
        List<OPERRet> operArr = MJHelper.CurrOper;
        if (operArr.Count > 0)
        {
            List<int> idxs = new List<int>();
            for (int i = 0; i < operArr.Count; i++)
            {
                if (operArr[i].Oper == PaiOper.OPER_LAIZIG || operArr[i].Oper == PaiOper.OPER_BGANG || operArr[i].Oper == PaiOper.OPER_AGANG || operArr[i].Oper == PaiOper.OPER_PIZI || operArr[i].Oper == PaiOper.OPER_MGANG)
                {
                    idxs.Add(i);
                }
            }
            if (idxs.Count == 1)
            {
                GameRun.Self.playerHandsPai.FindOperPaiChangecol(operArr[idxs[0]].Pai, operArr[idxs[0]].Oper, true);
            }
        }
    }
    private void sm_Btn_MouseOut()
    {
        // Mouse-out on any button restores all hand tints.
        GameRun.Self.playerHandsPai.FindPaiHuanyuan();
    }
    #endregion
    //梁倒模式按钮
    private void sm_Liang_click()
    {
        // Enters Liang mode and, at the end, hides the Liang button and slots 0 to 3. With tiles
        // in canAnpu, only those stay clickable and uncolored and the prompt gets Liang_xuanze.
        // Otherwise tiles in Ancandachu stay clickable and are preselected, the rest are dimmed
        // with col_Tingpai, and the prompt gets Liang_dachu.
        GameRun.Self.isliangpaiing = true;
        OperBtns[6].gameObject.SetActiveRecursively(false);
        if (GameRun.Self.canAnpu.Count > 0)
        {
            GameRun.Self.isAnpuing = true;
            foreach (Majiang mj in GameRun.Self.playerHandsPai.MyPaiArr)
            {
                if (mj.Visible)
                {
                    // Every visible tile is first disabled and tinted, then those in canAnpu are
                    // enabled again and recolored.
                    mj.EventsEnable = false;
                    mj.ChangeColor(PaiArr.col_Tingpai);
                    if (GameRun.Self.canAnpu.Contains(mj.PaiVal))
                    {
                        mj.EventsEnable = true;
                        mj.ReColor();
                    }

                }
            }
            OperBtns[8].gameObject.SetActiveRecursively(true);
            LiangLabel.text = GameString.cnString.Liang_xuanze;
        }
        else
        {
            foreach (Majiang mj in GameRun.Self.playerHandsPai.MyPaiArr)
            {
                if (mj.Visible)
                {
                    if (!GameRun.Self.Ancandachu.Contains(mj.PaiVal))
                    {
                        mj.EventsEnable = false;
                        mj.ChangeColor(PaiArr.col_Tingpai);
                    }
                    else
                    {
                        mj.EventsEnable = true;
                        mj.ISelected = true;
                    }
                }
            }
            OperBtns[8].active = true;
            LiangLabel.text = GameString.cnString.Liang_dachu;
            LiangLabel.active = true;
        }
        for (int i = 0; i < 4; i++)
        {
            OperBtns[i].gameObject.SetActiveRecursively(false);
        }
    }

    private void sm_AnpuQueding_click()
    {
        // Hides all slots, then reopens slot 8 with the Liang_dachu prompt and hands over to
        // CheckAnpuafter and Anpuenable to continue from the Anpu tiles.
        Hide();
        //直接确定暗扑内容
        OperBtns[8].active = true;
        LiangLabel.text = GameString.cnString.Liang_dachu;
        LiangLabel.active = true;
        GameRun.Self.isAnpuing = false;
        GameRun.Self.mjHelper.CheckAnpuafter();
        GameRun.Self.playerHandsPai.Anpuenable();

    }

    private void sm_AnpuQuxiao_click()
    {
        // Each tile in GameRun.Self.Anpu is passed back to AnpupaiClick with false, the hand
        // returns to the state where only Ancandachu tiles are clickable, and Anpu is emptied only
        // after the loop over it has finished.
        GameRun.Self.isAnpuing = false;
        OperBtns[8].gameObject.SetActiveRecursively(false);
        foreach (byte pai in GameRun.Self.Anpu)
        {
            GameRun.Self.playerHandsPai.AnpupaiClick(pai, false);
        }
        foreach (Majiang mj in GameRun.Self.playerHandsPai.MyPaiArr)
        {
            if (mj.Visible)
            {
                if (mj.EventsEnable)
                {
                    mj.EventsEnable = false;
                    mj.ChangeColor(PaiArr.col_Tingpai);
                }
                if (GameRun.Self.Ancandachu.Contains(mj.PaiVal))
                {
                    mj.EventsEnable = true;
                    mj.ReColor();
                }
            }
        }
        GameRun.Self.Anpu.Clear();
    }

    public void ShowLiangdao()
    {
    }
    /// <summary>
    /// 显示胡牌
    /// </summary>
    /// <param name="pais">想要显示的牌</param>
    private void ShowOperSelect(List<byte> pais)
    {
        // Sorts the list in place, then lays out one tile per value from x -40 leftward in 50-unit
        // steps, filling slots from the highest index so slot 0, holding the smallest value, sits
        // leftmost. Three values put slots 2, 1 and 0 at -40, -90 and -140, end xpos at -190 and
        // give backdrops 180 and 160 wide. Owner is set to the tile value itself.
        pais.Sort();
        float width = 45.0f;
        float around = 5.0f;
        float xpos;
        for (int i = 0; i < 3; i++)
        {
            OperBtns[i].gameObject.SetActiveRecursively(false);
        }
        HideOperSelect();
        OperBtns[7].gameObject.active = false;
        if (pais.Count > 0)
        {
            int index = pais.Count - 1;
            xpos = -40;
            for (int i = 0; i < pais.Count; i++)
            {
                operLiangPaiArr[index].transform.localPosition = new Vector3(xpos, 0, 0);
                operLiangPaiArr[index--].Visible = true;
                xpos -= (width + around);
            }
            for (int i = 0; i < pais.Count; i++)
            {
                operLiangPaiArr[i].PaiVal = pais[i];
                operLiangPaiArr[i].Owner = pais[i];
            }


            OperBtns[7].active = true;
            // 修改背景颜色长宽    
            operLiangKuangArr[0].transform.localScale = new Vector3(-xpos - 10, 90, 1);
            operLiangKuangArr[0].transform.gameObject.active = true;
            operLiangKuangArr[1].transform.localScale = new Vector3(-xpos - 30, 70, 1);
            operLiangKuangArr[1].transform.gameObject.active = true;
            //设置倒计时
            UIDaojishi.Self.ShowOperAddTime(15);

        }
    }
    /// <summary>
    /// 显示胡牌
    /// </summary>
    /// <param name="hupai">想要显示的胡牌</param>
    /// <param name="playerIndex">玩家位置索引</param>
    private void ShowhuSelect(List<byte> hupai,byte playerIndex)
    {
        // Centers the row: for 3 tiles centerx is 2×50/2 = 50, giving x -50, 0 and 50, and slot 2
        // gets x -50 with the smallest sorted value. Backdrop width still uses xpos counted from
        // -40, so 3 tiles give widths 180 and 160, and an empty list draws nothing and gives 30
        // and 10.
        hupai.Sort();
        float width = 45.0f;
        float around = 5.0f;
        float xpos = 0;
        int countnumHu = hupai.Count;
        int index = hupai.Count - 1;
        // The panel is hidden while the slots are rewritten and turned on again after the loop.
        CanhuBtns[playerIndex + 3].gameObject.SetActiveRecursively(false);
        float[] temXpos = new float[countnumHu];
        float centerx = index * (width + around) / 2.0f;
        for (int i = 0; i < hupai.Count; i++)
        {
            temXpos[i] = i * (width + around) - (centerx);
        }
        xpos = -40;
        for (int i = 0; i < hupai.Count; i++)
        {
            hupaiArr[playerIndex][index].transform.localPosition = new Vector3(temXpos[i], 0, 0);
            hupaiArr[playerIndex][index].PaiVal = hupai[i];
            hupaiArr[playerIndex][index--].Visible = true;
            xpos -= (width + around);
        }

        CanhuBtns[playerIndex + 3].active = true;
        // 修改背景颜色长宽    
        hukuangArr[playerIndex][0].transform.localScale = new Vector3(-xpos - 10, 90, 1);
        hukuangArr[playerIndex][0].transform.gameObject.active = true;
        hukuangArr[playerIndex][1].transform.localScale = new Vector3(-xpos - 30, 70, 1);
        hukuangArr[playerIndex][1].transform.gameObject.active = true;
            
       
    }
    /// <summary>
    /// 显示操作选择
    /// </summary>
    /// <param name="idxs">想要显示的op索引</param>
    /// <param name="isChi">true - 是吃牌的显示. false - 非吃牌显示</param>
    private void ShowOperSelect(List<int> idxs, bool isChi)
    {
        // Hides slots 0 to 2 and any earlier picker, then fills operPaiArr from the highest slot
        // downward so the first option ends up leftmost; the picker adds 5 seconds to the
        // countdown.
        float width = 45.0f;
        float around = 5.0f;
        float xpos;
        for (int i = 0; i < 3; i++)
        {
            OperBtns[i].gameObject.SetActiveRecursively(false);
        }
        HideOperSelect();
        List<OPERRet> ret = MJHelper.CurrOper;
        if (isChi)
        {
            // 设置多个吃选项, 每次下标从大往小来赋值
            int index = idxs.Count * 3 - 1;
            xpos = -40;
            for (int i = 0; i < idxs.Count; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    operPaiArr[index].transform.localPosition = new Vector3(xpos, 0, 0);
                    operPaiArr[index--].Visible = true;
                    xpos -= width;
                }
                xpos -= around;
            }
            for (int i = 0; i < idxs.Count; i++)
            {
                // The three slots of an option show Pai, Pai+1 and Pai+2, all with Owner set to
                // that option's CurrOper index.
                byte pai = ret[idxs[i]].Pai;
                operPaiArr[i * 3].PaiVal = pai;
                operPaiArr[i * 3].Owner = (byte)idxs[i];
                operPaiArr[i * 3 + 1].PaiVal = (byte)(pai + 1);
                operPaiArr[i * 3 + 1].Owner = (byte)idxs[i];
                operPaiArr[i * 3 + 2].PaiVal = (byte)(pai + 2);
                operPaiArr[i * 3 + 2].Owner = (byte)idxs[i];
            }
        }
        else
        {
            // 注意这里对参数 ret 有[下标对应参数 idxs]的强制要求
            int index = idxs.Count - 1;
            // One tile per option in 50-unit steps: two gang options put slot 1 at -40 and slot 0
            // at -90, ending xpos at -140.
            xpos = -40;
            for(int i = 0; i < idxs.Count; i++)
            {
                operPaiArr[index].transform.localPosition = new Vector3(xpos, 0, 0);
                operPaiArr[index--].Visible = true;
                xpos -= width + around;
            }
            for (int i = 0; i < idxs.Count; i++)
            {
                // 这里不需要偏移, 因为不是吃牌
                operPaiArr[i].PaiVal = ret[idxs[i]].Pai;
                // Owner holds the CurrOper index, so Majiang_paiClick sends this option when the
                // tile is clicked.
                operPaiArr[i].Owner = (byte)idxs[i];
            }
        }                  
        // Backdrop widths follow the final xpos: -320 gives 310 and 290, and -140 gives 130 and
        // 110.
        OperBtns[5].gameObject.active = true;
        // 修改背景颜色长宽
        operKuangArr[0].transform.localScale = new Vector3(-xpos - 10, 90, 1);
        operKuangArr[0].transform.gameObject.active = true;
        operKuangArr[1].transform.localScale = new Vector3(-xpos - 30, 70, 1);
        operKuangArr[1].transform.gameObject.active = true;
        //设置倒计时
        UIDaojishi.Self.ShowOperAddTime(5);
        
    }
    /// <summary>
    /// 隐藏操作选择
    /// </summary>
    private void HideOperSelect()
    {
        OperBtns[5].gameObject.SetActiveRecursively(false);
    }
    private System.Collections.IEnumerator playZhahuAni()
    {
        // Moves the label from y 40 to 250 over 1.5 seconds while both gradient colors fade from
        // full to zero alpha; at 0.75 s the factor is 0.5, giving y 145 and half alpha. Lerp
        // clamps its factor, so the last frame past 1.5 s lands on the end values before the label
        // is hidden.
        float passTime = 0;
        float beginTime = Time.time;
        float exptime = 1.5f;

        Vector3 begpos = new Vector3(-60, 40, 0);
        Vector3 endpos = new Vector3(-60, 250, 0);

        Color bcol = new Color32(255, 177, 0, 255);
        Color ecol = new Color32(255, 177, 0, 0);

        Color bcol2 = new Color32(255, 027, 0, 255);
        Color ecol2 = new Color32(255, 027, 0, 0);
        while (passTime < exptime)
        {
            passTime = Time.time - beginTime;
            float tmpval = passTime / exptime;

            zhaHuAni.transform.localPosition = Vector3.Lerp(begpos, endpos, tmpval);
            zhaHuAni.bColor = Color.Lerp(bcol, ecol, tmpval);
            zhaHuAni.eColor = Color.Lerp(bcol2, ecol2, tmpval);
            yield return 3;
        }
        zhaHuAni.gameObject.SetActiveRecursively(false);
    }

}
