/*
 * Keeps each player's hand as a row of 14 Majiang objects, created in Start and afterwards shown,
 * hidden, given values, recolored, reordered and animated rather than recreated. A slot holds a
 * tile when its Visible flag is set, and slot 0, set apart from slots 1..13, takes the drawn tile.
 * Player 0's tiles get real values, clicks and highlight colors; other seats get values mainly
 * when hands are revealed, and their discards and melds hide visible slots picked by
 * FindRndPaiHide. After sorting, slots move to allPaiPos by list index, so order and position
 * match. Many paths read shared flags on GameRun.Self.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HandsPai : PaiArr
{
    /// <summary>
    /// Slots per player; it also sizes allPaiPos and bounds the slot loops of Init, Fapai and the
    /// sorts.
    /// </summary>
    const int cnPaiNum = 14;

    /// <summary>
    /// One list per player index; Start fills each with 14 tiles, and later code reorders entries
    /// only with swaps and Insert/RemoveAt pairs, which keep 14 per list, so after a sort index j
    /// is drawn at allPaiPos[j].
    /// </summary>
    List<Majiang>[] AllPai = new List<Majiang>[cnPlayerNum];
    /// <summary>
    /// Local offsets under each player's KeyPoint, filled by InitAllPos: slots 1..13 lie at -13..-1
    /// times xoffset and slot 0 at +0.5 times xoffset, leaving a gap of one and a half offsets
    /// between slot 13 and the drawn tile.
    /// </summary>
    Vector3[] allPaiPos = new Vector3[cnPaiNum];

    public HandsPai()
    {
    }

    /// <summary>
    /// Returns player 0's list object itself, so callers see later swaps and rotations made by the
    /// sorts.
    /// </summary>
    public List<Majiang> MyPaiArr
    {
        get
        {
            return AllPai[0];
        }
    }

    /// <summary>
    /// True when player 0's visible count leaves remainder 2 modulo 3, e.g. 14 or 11 tiles; 13
    /// gives remainder 1 and returns false.
    /// </summary>
    public bool CanChupai
    {
        get
        {
            return GetHandsPaiIndex(0).Count % 3 == 2;
        }
    }

    /// <summary>
    /// Returns a fixed slot per player: 3 for player 0, 5 for player 1, 4 for player 2 and 7 for
    /// any other index; it does not check whether that slot is visible.
    /// </summary>
    public Majiang GetFarPai(byte playerindex)
    {
        if (playerindex == 0)
        {
            return AllPai[playerindex][3];
        }
        else if (playerindex == 1)
        {
            return AllPai[playerindex][5];
        }
        else if (playerindex == 2)
        {
            return AllPai[playerindex][4];
        }

        return AllPai[playerindex][7];
    }

    /// <summary>
    /// Unity calls this once before the first frame; the lists must exist and InitAllPos must run
    /// before the loop, because each new tile is placed at allPaiPos[j] and added to AllPai[i].
    /// Every tile starts hidden.
    /// </summary>
    void Start()
    {
        for (int i = 0; i < cnPlayerNum; i++)
        {
            AllPai[i] = new List<Majiang>();
        }

        InitAllPos();

        for (int i = 0; i < cnPlayerNum; i++)
        {
            for (int j = 0; j < cnPaiNum; j++)
            {
                GameObject paiobj = Instantiate(PrefPai) as GameObject;
                // Parenting under the player's KeyPoint makes allPaiPos a local offset, so one
                // position table serves all seats.
                paiobj.transform.parent = KeyPoint[i];

                Majiang tmpPai = paiobj.GetComponent<Majiang>();
                tmpPai.transform.localPosition = allPaiPos[j];
                tmpPai.transform.localRotation = Quaternion.identity;
				// LocalPos keeps the same rest position just set on the transform.
				tmpPai.LocalPos = allPaiPos[j];
                // Only player 0's tiles are tagged "canclick" and get the stand and stand-big
                // clips; their events start disabled and are enabled in the shown code by
                // ReConncetEnable and Anpuenable. Other seats get the clips that Fapai and the
                // Sort coroutine play.
                if (i == 0)
                {
                    tmpPai.EventsEnable = false;
                    tmpPai.AddAni("mjStandAni");
                    tmpPai.AddAni("mjStandBigAni");
                    tmpPai.tag = "canclick";
                }
                else
                {
                    tmpPai.AddAni("mjStandAni1");
                    tmpPai.AddAni("mjMoveToAni");
                }

                // Every seat gets the mjDaopai and mjPupai clips that the reveal coroutines play.
                tmpPai.AddAni("mjDaopai");
                tmpPai.AddAni("mjPupai");
				tmpPai.Visible = false;
                AllPai[i].Add(tmpPai);
            }
        }
    }

    /// <summary>
    /// With xoffset as unit: i=1 gives -13, i=13 gives -1, and i=0 would give -14 but is replaced
    /// by +0.5, putting the drawn tile on the other side of the origin.
    /// </summary>
    void InitAllPos()
    {
        for (int i = 0; i < cnPaiNum; i++)
        {
            allPaiPos[i] = (i - cnPaiNum) * xoffset;
            if (i == 0)
            {
                allPaiPos[i] = 0.5f * xoffset;
            }
        }
    }

    /// <summary>
    /// Resets every tile of every seat through Majiang.Init and snaps slot j back to allPaiPos[j],
    /// which fits whatever order the sorts left because positions follow indices.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < cnPlayerNum; i++)
        {
            for (int j = 0; j < cnPaiNum; j++)
            {
                AllPai[i][j].Init();
				AllPai[i][j].transform.localPosition = allPaiPos[j];
            }
        }
    }

    /// <summary>
    /// 出牌
    /// </summary>
    /// <param name="val">牌的值</param>
    public void Chupai(byte playerIndex, byte val)
    {
        // Player 0 hides the first visible tile whose value equals val, scanning in list order; no
        // match leaves the hand as it is. For other seats, with Liangdao set slot 0 is hidden if
        // it is showing, otherwise FindRndPaiHide hides one visible slot.
        if (playerIndex == 0)
        {
            for (int j = 0; j < AllPai[playerIndex].Count; j++)
            {
                if (AllPai[playerIndex][j].PaiVal == val && AllPai[playerIndex][j].Visible)
                {
                    AllPai[playerIndex][j].Visible = false;
                    break;
                }
            }
        }
        else
        {
            if (GameRun.Self.Liangdao[playerIndex])
            {
                if (AllPai[playerIndex][0].Visible)
                    AllPai[playerIndex][0].Visible = false;

            }
            else
            {
                FindRndPaiHide(playerIndex, 1);
            }
        }
    }

    /// <summary>
    /// Returns slot 0 when it is showing, else slot 13; after BubbleSort slot 13 holds the last
    /// visible tile in Huase/PaiVal order.
    /// </summary>
    public Majiang GetMyHandRandomPai()
    {
        if (AllPai[0][0].Visible)
            return AllPai[0][0];
        else
            return AllPai[0][13];
    }
    /// <summary>
    /// 起牌
    /// </summary>
    /// <param name="val">牌的值</param>
    public void Qipai(byte playerIndex, PaiOper oper, byte val)
    {
        // Player 0's draw is written into slot 0 and shown as a 2D face; other seats only make
        // slot 0 visible.
        if (playerIndex == 0)
        {
            // With Liangdao set for player 0 the new tile is also marked TurnDown.
            if (GameRun.Self.Liangdao[0])
            {
                AllPai[playerIndex][0].TurnDown = true;
            }
            AllPai[playerIndex][0].PaiVal = val;
            AllPai[playerIndex][0].To2D = true;
            // GameRun.Self.init is raised only around this ReColor call and lowered right after,
            // so its effect is limited to this call.
            GameRun.Self.init = true;
			AllPai[playerIndex][0].ReColor();
            GameRun.Self.init = false;
            // Draws after MGANG, BGANG, AGANG, PIZI, LAIZIG or BUHUA play the larger stand clip at
            // double speed.
            if (oper == PaiOper.OPER_MGANG || oper == PaiOper.OPER_BGANG || oper == PaiOper.OPER_AGANG || oper == PaiOper.OPER_PIZI || oper == PaiOper.OPER_LAIZIG || oper == PaiOper.OPER_BUHUA)
            {
                AllPai[playerIndex][0].animation["mjStandBigAni"].speed = 2.0f;

                AllPai[playerIndex][0].animation.Play("mjStandBigAni");
            }
            PaiArr.setLaiziFlgToPai(AllPai[playerIndex][0]);
        }
        else
        {
            // If slot 0 still shows a previous draw, the non-animated sort first merges it: hidden
            // slots move to the low indices, so slot 0 ends up holding a hidden tile (unless all
            // 14 are visible), which is then shown as the new draw.
            if (AllPai[playerIndex][0].Visible)
            {
                SortHandsPai(playerIndex, false);
                AllPai[playerIndex][0].Visible = true;
            }
            else
                AllPai[playerIndex][0].Visible = true;

        }
    }
    /// <summary>
    /// 设置玩家手上所有牌
    /// </summary>
    /// <param name="playerIndex"></param>
    /// <param name="paiArr"></param>
    public void SetPlayerHandsPai(byte playerIndex, List<byte> paiArr)
    {
        // A 14-value list starts at slot 0; any shorter list starts at slot 1 and leaves slot 0
        // untouched, e.g. 13 values fill slots 1..13. Values are written in order without checking
        // visibility, and setLaiziFlgToPai is not called here.
        int idx = 1;
        if (paiArr.Count == cnPaiNum)
            idx = 0;

        foreach (byte pai in paiArr)
            AllPai[playerIndex][idx++].PaiVal = pai;
    }
    /// <summary>
    /// 设置玩家遥推的牌
    /// </summary>
    /// <param name="playerIndex"></param>
    /// <param name="pai"></param>
    public void SetPlayerLeftPai(byte playerIndex, List<byte> pai, byte lastpai)
    {
        // Writes revealed values only for seats other than 0 and only into visible slots,
        // consuming pai in order, so pai needs one entry per visible slot that reads from it, plus
        // one when lastpai is skipped.
        int idx = 0;
        bool tmpflg = false;
        if (playerIndex != 0)
        {
            // When slot 0 shows a draw it receives lastpai, and the first time the value about to
            // be read from pai equals lastpai that entry is skipped once, so one copy of lastpai
            // is not written again. Trace: pai = [3,5,7], lastpai 5: the first visible slot gets
            // 3, the next reads 5, skips it and gets 7.
            if (AllPai[playerIndex][0].Visible)
            {
                AllPai[playerIndex][0].PaiVal = lastpai;
                for (int i = 1; i < cnPaiNum; i++)
                {
                    if (AllPai[playerIndex][i].Visible)
                    {
                        if (!tmpflg && pai[idx] == lastpai)
                        {
                            idx++;
                            tmpflg = true;
                        }

                        AllPai[playerIndex][i].PaiVal = pai[idx++];
                        PaiArr.setLaiziFlgToPai(AllPai[playerIndex][i]);
                    }
                }
            }
            else
            {
                // Slot 0 is hidden here, so each visible slot in list order takes the next value.
                foreach (Majiang tmppai in AllPai[playerIndex])
                {
                    if (tmppai.Visible)
                    {
                        tmppai.PaiVal = pai[idx++];
                        PaiArr.setLaiziFlgToPai(tmppai);
                    }
                }
            }
        }
    }
    /// <summary>
    /// 发牌动画
    /// </summary>
    /// <param name="index">发牌的索引</param>
    public void Fapai(byte playerIndex, int index, byte num)
    {
        // Animates dealing num tiles into slots index..index+num-1; a range past slot 13 does
        // nothing, sound included. Example: index 12 with num 4 gives 16 > 14 and is skipped,
        // while index 10 with num 4 covers slots 10..13.
        if (index + num <= cnPaiNum)
        {
            for (int i = 0; i < num; i++)
            {
                // Player 0's branch does not set Visible; it switches to the 2D face and plays
                // mjStandAni at double speed. Other seats become visible and play mjStandAni1.
                if (playerIndex == 0)
                {

                    AllPai[playerIndex][index + i].To2D = true;
                    AllPai[playerIndex][index + i].animation["mjStandAni"].speed = 2.0f;

                    AllPai[playerIndex][index + i].animation.Play("mjStandAni");
                    
                }
                else
                {
                    AllPai[playerIndex][index + i].Visible = true;
                    AllPai[playerIndex][index + i].animation["mjStandAni1"].speed = 2.0f;
                    AllPai[playerIndex][index + i].animation.Play("mjStandAni1");
                }

            }
            // One sound per call, not per tile.
            SoundHelper.Self.PlaySound("qipai", SoundType.deskSound);
        }
    }

    /// <summary>
    /// Lists the indices of visible slots in list order, e.g. visible slots 3..13 give
    /// [3,4,...,13]; its Count is the tile count used by CanChupai, FindRndPaiHide and the sorts.
    /// </summary>
    List<byte> GetHandsPaiIndex(byte playerIndex)
    {
        List<byte> ret = new List<byte>();
        for (int j = 0; j < AllPai[playerIndex].Count; j++)
        {
            if (AllPai[playerIndex][j].Visible)
                ret.Add((byte)(j));
        }

        return ret;
    }
    /// <summary>
    /// 随机查找隐藏排
    /// </summary>
    /// <param name="playerIndex"></param>
    private void FindRndPaiHide(byte playerIndex, byte num)
    {
        // Without Liangdao, picks a start in the visible-index list and hides num consecutive
        // entries. Random.Range(0,100) yields 0..99, taken modulo Count-num: with 13 visible and
        // num 2 the start is 0..10, hiding entries start and start+1, so the last visible slot is
        // never chosen. If Count is not greater than num nothing is hidden.
        if (!GameRun.Self.Liangdao[playerIndex])
        {
            List<byte> allpaiidx = GetHandsPaiIndex(playerIndex);
            if (allpaiidx.Count > num)
            {
                int idx = UnityEngine.Random.Range(0, 100) % (allpaiidx.Count - num);
                for (int i = 0; i < num; i++)
                {
                    AllPai[playerIndex][allpaiidx[idx + i]].Visible = false;
                }
            }
        }
        else
        {
			// With Liangdao set, the first num visible slots in list order are hidden; tmpi counts
			// them and the loop stops once num are hidden.
			byte tmpi = 0;
            foreach (Majiang tmppai in AllPai[playerIndex])
            {
                if (tmppai.Visible)
                {
                    tmppai.Visible = false;
					tmpi++;
                    if (tmpi > num - 1)
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Reapplies PaiArr.setLaiziFlgToPai to each visible tile of one seat, leaving hidden ones
    /// untouched.
    /// </summary>
    public void SetLaiziFlg(byte playerindex)
    {
        foreach (Majiang tmp in AllPai[playerindex])
        {
            if (tmp.Visible)
                PaiArr.setLaiziFlgToPai(tmp);
        }
    }

    /// <summary>
    /// Returns one entry per slot in list order, 0 for hidden slots, so positions are kept. If slot
    /// 0 is hidden its entry becomes currDachupai's value instead of 0.
    /// </summary>
    public List<byte> GetPlayerPai(byte playerindex)
    {
        List<byte> ret = new List<byte>();
        foreach (Majiang tmppai in AllPai[playerindex])
        {
            if (tmppai.Visible)
                ret.Add(tmppai.PaiVal);
            else
                ret.Add(0);
        }
        if (!AllPai[playerindex][0].Visible)
        {
            ret[0] = currDachupai.PaiVal;
        }

        return ret;
    }

    /// <summary>
    /// Removes from the hand the tiles a meld uses. Player 0 hides exact values with FindAndHide,
    /// whose misses are ignored; other seats hide the same number of visible slots via
    /// FindRndPaiHide. Counts: chi and PENG 2, MGANG 3, AGANG 4, BGANG, PIZI, LAIZIG and BUHUA 1.
    /// </summary>
    public void HideOperPai(byte playerIndex, PaiOper oper, byte val)
    {
        switch (oper)
        {
            // CHI_L hides val+1 and val+2, CHI_M hides val and val+2, CHI_R hides val and val+1;
            // the (byte) casts truncate the int sums.
            case PaiOper.OPER_CHI_L:
                if (playerIndex == 0)
                {
                    FindAndHide((byte)(val + 1), playerIndex);
                    FindAndHide((byte)(val + 2), playerIndex);
                }
                else
                {
                    FindRndPaiHide(playerIndex, 2);
                }
                break;
            case PaiOper.OPER_CHI_M:
                if (playerIndex == 0)
                {
                    FindAndHide(val, playerIndex);
                    FindAndHide((byte)(val + 2), playerIndex);
                }
                else
                {
                    FindRndPaiHide(playerIndex, 2);
                }
                break;
            case PaiOper.OPER_CHI_R:
                if (playerIndex == 0)
                {
                    FindAndHide(val, playerIndex);
                    FindAndHide((byte)(val + 1), playerIndex);
                }
                else
                {
                    FindRndPaiHide(playerIndex, 2);
                }
                break;
            // Calling FindAndHide twice works because each call hides its match, so the second
            // call finds the next visible copy.
            case PaiOper.OPER_PENG:
                if (playerIndex == 0)
                {
                    FindAndHide(val, playerIndex);
                    FindAndHide(val, playerIndex);
                }
                else
                {
                    FindRndPaiHide(playerIndex, 2);
                }
                break;
            case PaiOper.OPER_MGANG:
                if (playerIndex == 0)
                {
                    FindAndHide(val, playerIndex);
                    FindAndHide(val, playerIndex);
                    FindAndHide(val, playerIndex);
                }
                else
                {
                    FindRndPaiHide(playerIndex, 3);
                }
                break;
            case PaiOper.OPER_AGANG:
                if (playerIndex == 0)
                {
                    FindAndHide(val, playerIndex);
                    FindAndHide(val, playerIndex);
                    FindAndHide(val, playerIndex);
                    FindAndHide(val, playerIndex);
                }
                else
                {
                    FindRndPaiHide(playerIndex, 4);
                }
                break;
            case PaiOper.OPER_BGANG:
                if (playerIndex == 0)
                {
                    FindAndHide(val, playerIndex);
                }
                else
                {
                    FindRndPaiHide(playerIndex, 1);
                }
                break;
            case PaiOper.OPER_PIZI:
                if (playerIndex == 0)
                {
                    FindAndHide(val, playerIndex);
                }
                else
                {
                    FindRndPaiHide(playerIndex, 1);
                }
                break;
            case PaiOper.OPER_LAIZIG:
                if (playerIndex == 0)
                {
                    FindAndHide(val, playerIndex);
                }
                else
                {
                    FindRndPaiHide(playerIndex, 1);
                }
                break;
            case PaiOper.OPER_BUHUA:
                if (playerIndex == 0)
                {
                    FindAndHide(val, playerIndex);
                }
                else
                {
                    FindRndPaiHide(playerIndex, 1);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns the first visible tile in list order with this value, or null when none is visible;
    /// hidden tiles with the same value are ignored.
    /// </summary>
    public Majiang FindPai(byte pai, byte playerIndex)
    {
        foreach (Majiang tmppai in AllPai[playerIndex])
        {
            if (tmppai.PaiVal == pai && tmppai.Visible)
            {
                return tmppai;
            }
        }

        return null;
    }

    /// <summary>
    /// Hides that first visible match; an absent value is skipped without error.
    /// </summary>
    public void FindAndHide(byte pai, byte playerIndex)
    {
        Majiang tmppai = FindPai(pai, playerIndex);
        if (tmppai != null)
            tmppai.Visible = false;
    }

    /// <summary>
    /// Highlights (change true) or restores (false) in player 0's hand the tiles a meld would use,
    /// with the same value choices as HideOperPai; single tiles go through the first-match
    /// overload, PENG, MGANG and AGANG through the counted overload with 2, 3 and 4. BUHUA, like
    /// any unlisted operation, reaches default and changes nothing.
    /// </summary>
    public void FindOperPaiChangecol(byte val, PaiOper oper, bool change)
    {
        switch (oper)
        {
            case PaiOper.OPER_CHI_L:
                FindpaiChangecol((byte)(val + 1), change);
                FindpaiChangecol((byte)(val + 2), change);
                break;
            case PaiOper.OPER_CHI_M:
                FindpaiChangecol(val, change);
                FindpaiChangecol((byte)(val + 2), change);
                break;
            case PaiOper.OPER_CHI_R:
                FindpaiChangecol(val, change);
                FindpaiChangecol((byte)(val + 1), change);
                break;
            case PaiOper.OPER_PENG:
                FindpaiChangecol(change, val, 2);
                break;
            case PaiOper.OPER_MGANG:
                FindpaiChangecol(change, val, 3);
                break;
            case PaiOper.OPER_PIZI:
                FindpaiChangecol(val, change);
                break;
            case PaiOper.OPER_LAIZIG:
                FindpaiChangecol(val, change);
                break;
            case PaiOper.OPER_AGANG:
                FindpaiChangecol(change, val, 4);
                break;
            case PaiOper.OPER_BGANG:
                FindpaiChangecol(val, change);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Works on player 0 only: the first visible tile with val gets col_OperPai when change is
    /// true, otherwise its own color back through ReColor.
    /// </summary>
    public void FindpaiChangecol(byte val, bool change)
    {
        byte playerIndex = 0;
        Majiang tmppai = FindPai(val, playerIndex);
        if (change)
            tmppai.ChangeColor(col_OperPai);
        else
            tmppai.ReColor();
    }

    /// <summary>
    /// Unlike FindpaiChangecol, tints every visible copy of val in player 0's hand.
    /// </summary>
    public void FindpaiChangcol(byte val)
    {
        foreach (Majiang tmppai in AllPai[0])
        {
            if (tmppai.PaiVal == val && tmppai.Visible)
            {
                tmppai.ChangeColor(col_OperPai);
            }
        }
    }
        /// <summary>
        /// Sets ISelected to change on every visible copy of val in player 0's hand.
        /// </summary>
        public void FindpaiIsselect(byte val, bool change)
    {
        foreach (Majiang tmppai in AllPai[0])
        {
            if (tmppai.PaiVal == val && tmppai.Visible)
            {
                if (change)
                    tmppai.ISelected = true;
                else
                    tmppai.ISelected = false;
            }
        }
    }

    /// <summary>
    /// Returns the values of player 0's visible tiles not in GameRun.Self.Anpu, in list order with
    /// duplicates kept, e.g. visible [2,2,5,9] with Anpu [2] gives [5,9].
    /// </summary>
    public List<byte> Liangpai()
    {
        List<byte> ret = new List<byte>();
        foreach (Majiang tmppai in AllPai[0])
        {
            if (tmppai.Visible)
            {
                bool inanpu = false;

                foreach (byte tmpanpu in GameRun.Self.Anpu)
                {
                    if (tmppai.PaiVal == tmpanpu)
                    {
                        inanpu = true;
                        break;
                    }
                }

                if (!inanpu)
                    ret.Add(tmppai.PaiVal);
            }
        }

        return ret;
    }

    /// <summary>
    /// Sets click state and color on each of player 0's 14 slots in three steps: all are disabled
    /// and tinted col_Tingpai, visible Anpu values are deselected and tinted col_OperPai, and
    /// visible Ancandachu values are recolored, enabled and selected. The Ancandachu step runs
    /// last, so a value in both lists ends enabled and selected.
    /// </summary>
    public void Anpuenable()
    {

        for (int i = 0; i < cnPaiNum; i++)
        {
            AllPai[0][i].EventsEnable = false;
            AllPai[0][i].ChangeColor(col_Tingpai);
            if (AllPai[0][i].Visible && GameRun.Self.Anpu.Contains(AllPai[0][i].PaiVal))
            {
				AllPai[0][i].ISelected = false;
                AllPai[0][i].EventsEnable = false;
                AllPai[0][i].ChangeColor(col_OperPai);
            }
            if (AllPai[0][i].Visible && GameRun.Self.Ancandachu.Contains(AllPai[0][i].PaiVal))
            {
                AllPai[0][i].ReColor();
                AllPai[0][i].EventsEnable = true;
                AllPai[0][i].ISelected = true;
            }
        }
    }

    /// <summary>
    /// Sets ISelected to isclick on at most three visible copies of val in player 0's hand, in list
    /// order; a fourth copy keeps its state.
    /// </summary>
    public void AnpupaiClick(byte val , bool isclick)
    {
        int cnt = 0;

        foreach (Majiang tmppai in AllPai[0])
        {
            if (tmppai.Visible &&tmppai.PaiVal == val)
            {
                tmppai.ISelected = isclick;
                cnt++;
                if (cnt >= 3) break;
            }
        }
    }

    public void FindPaiHuanyuan()
    {
        // 还原提示操作的变色; 亮牌选择中的颜色不动,亮倒后暗铺的牌保持杠牌色
        if (GameRun.Self.isliangpaiing)
        {
            return;
        }
        foreach (Majiang tmppai in AllPai[0])
        {
            // Only visible tiles whose material color equals col_OperPai exactly are touched, so
            // tiles tinted col_Tingpai or col_Gangpai keep their color.
            if (tmppai.Visible && tmppai.PaiRender.material.color == (Color)col_OperPai)
            {
                if (GameRun.Self.Liangdao[0] && GameRun.Self.Anpu.Contains(tmppai.PaiVal))
                    tmppai.ChangeColor(col_Gangpai);
                else
                    tmppai.ReColor();
            }
        }
    }

    /// <summary>
    /// Tints or restores at most count visible copies of val in player 0's hand in list order;
    /// copies past count are left alone.
    /// </summary>
    public void FindpaiChangecol(bool change, byte val, byte count)
    {
        int cnt = 0;
        foreach (Majiang tmppai in AllPai[0])
        {
            if (tmppai.Visible && tmppai.PaiVal == val && cnt < count)
            {
                if (change)
                    tmppai.ChangeColor(col_OperPai);
                else
                    tmppai.ReColor();
                cnt++;
            }
        }
    }
    /// <summary>
    /// 对牌进行排序，有牌的排在左边
    /// </summary>
    /// <param name="playerIndex"></param>
    public void SortHandsPai(byte playerIndex, bool needAni)
    {
        // Three cases: an animated sort of another seat runs the Sort coroutine; any non-animated
        // sort reorders at once and moves each slot with -1.0f as the MoveTo time; an animated
        // sort of player 0 also reorders at once, then puts a held draw back in slot 0.
        if (needAni && playerIndex != 0)
            StartCoroutine(Sort(playerIndex));
        else if (!needAni)
        {
            BubbleSort(playerIndex);
            for (int i = 0; i < cnPaiNum; i++)
            {
                AllPai[playerIndex][i].MoveTo(allPaiPos[i], -1.0f);
            }
        }
		else if(needAni && playerIndex == 0)
			{
			BubbleSort(playerIndex);
			int handcnt = GetHandsPaiIndex(playerIndex).Count;
			// With a draw held (visible count % 3 == 2), slot 13, the last tile in sorted order,
			// is inserted at 0; it now appears twice, and removing the last entry, its old place,
			// leaves it only at slot 0 with the rest shifted up one. Trace: hidden 0..2 and
			// visible 3..13 become visible 0 and 4..13.
			if(handcnt % 3 == 2)
			{
				Majiang mjTmp = AllPai[playerIndex][13];
				AllPai[playerIndex].Insert(0, mjTmp);
				AllPai[playerIndex].RemoveAt(AllPai[playerIndex].Count - 1);
			}
			
			for (int i = 0; i < cnPaiNum; i++)
			{
					AllPai[playerIndex][i].MoveTo(allPaiPos[i], -1.0f);
			}
			}
    }

    /// <summary>
    /// Animated merge for another seat: slot 0's tile is inserted at a random index tmpidx, its old
    /// entry at 0 removed and the list sorted again; visually it lifts with mjMoveToAni, flies to
    /// allPaiPos[tmpidx], then every slot slides to its sorted place and the lift plays backwards.
    /// </summary>
    IEnumerator Sort(byte playerIndex)
    {
        if (AllPai[playerIndex][0].Visible)
        {
			Majiang tmp = AllPai[playerIndex][0];
			List<byte> idxarr = GetHandsPaiIndex(playerIndex);
            // tmpidx = 14 - visible count + (0..99 % count), so it falls in the range the visible
            // block fills after sorting: 11 visible give 3..13, 14 visible give 0..13.
            int tmpidx = cnPaiNum - idxarr.Count + UnityEngine.Random.Range(0, 100) % idxarr.Count;
            
			// Insert before RemoveAt(0) keeps the count at 14; if tmpidx is 0 the inserted entry
			// is the one removed, leaving the list as it was.
			AllPai[playerIndex].Insert(tmpidx, AllPai[playerIndex][0]);
            AllPai[playerIndex].RemoveAt(0);
			BubbleSort(playerIndex);

            // ClampForever holds the lifted pose through the waits; the reverse play below starts
            // at normalizedTime 1 with speed -1.5 to lower it again.
            tmp.animation["mjMoveToAni"].wrapMode = WrapMode.ClampForever;
            tmp.animation["mjMoveToAni"].speed = 1.5f;
            tmp.animation.Play("mjMoveToAni");
            yield return new WaitForSeconds(0.1f);
			
            tmp.MoveTo(allPaiPos[tmpidx], 0.3f);
            yield return new WaitForSeconds(0.3f);

            for (int i = 0; i < cnPaiNum; i++)
            {
                    AllPai[playerIndex][i].MoveTo(allPaiPos[i], 0.1f);
            }
            yield return new WaitForSeconds(0.1f);
            tmp.animation["mjMoveToAni"].wrapMode = WrapMode.Default;
            tmp.animation["mjMoveToAni"].speed = -1.5f;
            tmp.animation["mjMoveToAni"].normalizedTime = 1.0f;
            tmp.animation.Play("mjMoveToAni");
        }
        else
        {
            // With no draw in slot 0 the hand is sorted and every slot slides over 0.3 seconds.
            BubbleSort(playerIndex);
            for (int i = 0; i < cnPaiNum; i++)
            {
                    AllPai[playerIndex][i].MoveTo(allPaiPos[i], 0.3f);
            }
        }
    }
	
	/// <summary>
    /// 冒泡排序
    /// </summary>
    void LiangBubbleSoft(byte playerIndex, byte annum)
    {
		// Player 0 only; any other index does nothing. Visible tiles are packed to the high
		// indices, visible Anpu tiles moved to the front of that block, the Anpu group and the
		// rest sorted separately by Huase then PaiVal, and each slot moved to its position at
		// once.
		if(playerIndex == 0)
		{
			int cnt = AllPai[0].Count - 1;
			
			int tmpidx = 255, realanyendidx = 255;
			
			// For each hidden slot i found from the end, every visible slot j below it is swapped
			// with i in turn; the hidden tile ends at the lowest visible position and visible
			// tiles shift, possibly out of order, which the later sorts repair. The scan stops at
			// the first hidden slot with nothing visible below it.
			for (int i = cnt; i > -1; i--)
			{
                if ( !AllPai[0][i].Visible)
                {
                    bool isbreak = true;
                    for (int j = 0; j < i; j++)
                    {
                        if (AllPai[0][j].Visible)
                        {
                            Majiang tmp = AllPai[0][i];
                            AllPai[0][i] = AllPai[0][j];
                            AllPai[0][j] = tmp;
                            isbreak = false;
                        }
                    }

                    if (isbreak)
                    {
                        break;
                    }
                }
			}
			
			// tmpidx becomes the first visible slot; with no visible tile it stays 255 and the
			// grouping and sorting loops below do nothing.
			for( int i = 0; i < cnPaiNum; i++)
			{
				if(AllPai[0][i].Visible)
				{
					tmpidx = i;
					break;
				}
			}
			
			// anpuidx is ascending and each anpuidx[i] is at least tmpidx+i, so swapping slot
			// tmpidx+i with anpuidx[i] never moves an Anpu tile already placed. Example: a block
			// from 3 with Anpu tiles at 5 and 9 swaps 3 with 5 and 4 with 9, and realanyendidx
			// becomes 5.
			List<int> anpuidx = new List<int>();
			for ( int i = tmpidx;i < cnPaiNum; i++)
			{
				if(AllPai[0][i].Visible && GameRun.Self.Anpu.Contains(AllPai[0][i].PaiVal))
				{
					anpuidx.Add(i);
				}
			}
			
			realanyendidx = tmpidx + anpuidx.Count;
			for (int i = 0; i < anpuidx.Count; i++)
			{
				if (tmpidx +i != anpuidx[i])
				{
					Majiang tmp = AllPai[0][tmpidx+i];
                            AllPai[0][tmpidx + i] = AllPai[0][anpuidx[i]];
                            AllPai[0][anpuidx[i]] = tmp;
				}	
			}
			
			// Exchange sort within [tmpidx, realanyendidx): each slot i is compared with every
			// later slot and swapped when it has a larger Huase, or the same Huase and a larger
			// PaiVal.
			for( int i = tmpidx;i < realanyendidx; i++)
			{
				for( int j = i + 1; j < realanyendidx; j ++)
				{
					if(AllPai[0][i].Huase > AllPai[0][j].Huase)
					{
						Majiang tmp = AllPai[0][i];
                            AllPai[0][i] = AllPai[0][j];
                            AllPai[0][j] = tmp;
					}
					else if(AllPai[0][i].Huase == AllPai[0][j].Huase && AllPai[0][i].PaiVal > AllPai[0][j].PaiVal)
					{
						Majiang tmp = AllPai[0][i];
                            AllPai[0][i] = AllPai[0][j];
                            AllPai[0][j] = tmp;
					}
				}
			}
			
			// The same ordering for the remaining slots, from realanyendidx to 13.
			for( int i = realanyendidx;i < cnPaiNum; i++)
			{
				for( int j = i + 1; j < cnPaiNum; j ++)
				{
					if(AllPai[0][i].Huase > AllPai[0][j].Huase)
					{
						Majiang tmp = AllPai[0][i];
                            AllPai[0][i] = AllPai[0][j];
                            AllPai[0][j] = tmp;
					}
					else if(AllPai[0][i].Huase == AllPai[0][j].Huase && AllPai[0][i].PaiVal > AllPai[0][j].PaiVal)
					{
						Majiang tmp = AllPai[0][i];
                            AllPai[0][i] = AllPai[0][j];
                            AllPai[0][j] = tmp;
					}
				}
			}
			
			for (int i = 0; i < cnPaiNum; i++)
            {
                AllPai[playerIndex][i].MoveTo(allPaiPos[i], -1.0f);
            }
		}
    }

    /// <summary>
    /// 冒泡排序
    /// </summary>
    void BubbleSort(byte playerIndex)
    {
        // Orders one seat's list so hidden slots come first and visible ones last, each group
        // ascending by Huase then PaiVal. Each pass walks from the end down to i swapping
        // neighbors: a visible tile before a hidden one is swapped, and tiles of equal visibility
        // are compared by Huase, then PaiVal. A list with fewer than two entries is left alone.
        int cnt = AllPai[playerIndex].Count - 1;
        if (cnt > 0)
        {
            for (int i = 0; i < cnt; i++)
            {
                for (int j = cnt; j > i; j--)
                {
                    if (AllPai[playerIndex][j].Visible != AllPai[playerIndex][j - 1].Visible)
                    {
                        if (AllPai[playerIndex][j - 1].Visible)
                        {
                            Majiang tmp = AllPai[playerIndex][j];
                            AllPai[playerIndex][j] = AllPai[playerIndex][j - 1];
                            AllPai[playerIndex][j - 1] = tmp;
                        }
                    }
                    else if ((AllPai[playerIndex][j].Huase == AllPai[playerIndex][j - 1].Huase))
                    {
                        if (AllPai[playerIndex][j].PaiVal < AllPai[playerIndex][j - 1].PaiVal)
                        {
                            Majiang tmp = AllPai[playerIndex][j];
                            AllPai[playerIndex][j] = AllPai[playerIndex][j - 1];
                            AllPai[playerIndex][j - 1] = tmp;
                        }
                    }
                    else if (AllPai[playerIndex][j].Huase < AllPai[playerIndex][j - 1].Huase)
                    {
                        Majiang tmp = AllPai[playerIndex][j];
                        AllPai[playerIndex][j] = AllPai[playerIndex][j - 1];
                        AllPai[playerIndex][j - 1] = tmp;
                    }
                }
            }
        }
    }

    public void PlayerHu(byte playerIndex)
    {
        // When CurrDachupai is set, the effDianpao sound plays and the Fangpao effect shows on
        // that tile with 0.5f passed to ShowEffect; otherwise the seat's slot 0 falls with
        // mjDaopai and the Zimo effect shows on it with 10.0f.
        if (CurrDachupai != null)
        {
            SoundHelper.Self.PlaySound("effDianpao", SoundType.majiangSound);
            EffectHelper.Self.ShowEffect(EffectNameIndex.Fangpao, CurrDachupai.transform, 0.5f);
        }
        else
        {
            AllPai[playerIndex][0].animation.Play("mjDaopai");
            SoundHelper.Self.PlaySound("effHu", SoundType.majiangSound);
            EffectHelper.Self.ShowEffect(EffectNameIndex.Zimo, AllPai[playerIndex][0].transform, 10.0f);
        }
    }

    public void SetLeftPai(List<byte>[] PlayerHandpai, List<byte>[] PlayerseepuPai, byte[] hupaival)
    {
        // Fills in the other seats' values, from index 1 up, skipping player 0. A seat without
        // Liangdao gets PlayerHandpai[i] entries in order on its visible slots, slot 0 included.
        for (byte i = 1; i < cnPlayerNum; i++)
        {
            if (!GameRun.Self.Liangdao[i])
            {
                int idx = 0;
                for (int j = 0; j < cnPaiNum; j++)
                {
                    if (AllPai[i][j].Visible)
                    {
                        AllPai[i][j].PaiVal = PlayerHandpai[i][idx++];
                        PaiArr.setLaiziFlgToPai(AllPai[i][j]);
                    }
                }
            }
            else
            {
                // For a Liangdao seat, anpu collects each distinct hand value not in its seen
                // list, e.g. hand [4,4,4,9,9,9,12] with seen [12] gives [4,9].
                List<byte> anpu = new List<byte>();

                foreach (byte tmp in PlayerHandpai[i])
                {
                    if (!PlayerseepuPai[i].Contains(tmp) && !anpu.Contains(tmp))
                    {
                        anpu.Add(tmp);
                        Debug.Log("anpai=" + tmp);
                    }
                }

                // playPupaiAni marks concealed slots with PaiVal 1; each such visible slot starts
                // a run of three that all take the next anpu value, and k skips the other two.
                // Trace: marked slots 2..7 with anpu [4,9] give slots 2..4 value 4 and 5..7 value
                // 9.
                int j = 0;
                for (int k = 1; k < cnPaiNum; k++)
                {
                    if (AllPai[i][k].Visible && AllPai[i][k].PaiVal == 1)
                    {
                        AllPai[i][k].PaiVal = anpu[j];
                        AllPai[i][k + 1].PaiVal = anpu[j];
                        AllPai[i][k + 2].PaiVal = anpu[j];
                        PaiArr.setLaiziFlgToPai(AllPai[i][k]);
                        PaiArr.setLaiziFlgToPai(AllPai[i][k + 1]);
                        PaiArr.setLaiziFlgToPai(AllPai[i][k + 2]);

                        k += 2;
                        j++;
                    }
                }

                // The winning tile goes into slot 0 only when it is showing and hupaival for that
                // seat is nonzero.
                if (AllPai[i][0].Visible && hupaival[i] != 0)
                {
                    AllPai[i][0].PaiVal = hupaival[i];
                    PaiArr.setLaiziFlgToPai(AllPai[i][0]);
                }
            }
        }
    }

    /// <summary>
    /// 播放倒牌动画
    /// </summary>
    /// <param name="player">倒牌的玩家</param>
    public void playhuDaoPaiAnim(byte player)
    {
        // Lays down visible slots 1..13 of one seat; slot 0 is excluded, and PlayerHu plays
        // mjDaopai on it when CurrDachupai is null. The sound follows after 0.1 seconds through
        // PlaydaopaiSound.
        for (int i = 1; i < cnPaiNum; i++)
        {
            if (AllPai[player][i].Visible)
            {
                AllPai[player][i].animation.Play("mjDaopai");
            }
        }
        StartCoroutine(PlaydaopaiSound());
    }

    /// <summary>
    /// Lays down each visible slot, slot 0 included, of every seat other than player, then plays
    /// the delayed sound once.
    /// </summary>
    public void PlayDaoPaiAnim(byte player)
    {
        for (byte i = 0; i < cnPlayerNum; i++)
        {
            if (i != player)
            {
                for (int j = 0; j < cnPaiNum; j++)
                {
                    if (AllPai[i][j].Visible)
                    {
                        AllPai[i][j].animation.Play("mjDaopai");
                    }
                }
            }
        }
        StartCoroutine(PlaydaopaiSound());
    }

    public void PlayPupaiAnim(byte playerIndex, List<byte> seepai, byte annum)
    {
        // Runs playPupaiAni as a coroutine so its waits do not block the caller.
        StartCoroutine(playPupaiAni(playerIndex, seepai, annum));
    }

    IEnumerator playPupaiAni(byte playerIndex, List<byte> seepai, byte annum)
    {
        // Reveals a seat's hand in stages, with 0.5 second waits between them; the reconnect
        // branch reaches the same final state by setting each clip's normalizedTime to 1 and
        // skipping the waits. For other seats, annum visible slots stay concealed and the rest
        // show seepai values.
        if (!GameRun.Self.isReconcet)
        {
            yield return new WaitForSeconds(0.5f);
            foreach (Majiang tmppai in AllPai[playerIndex])
            {
				// Player 0 also gets ReColor on every slot, hidden or not; each visible slot of
				// any seat switches to the 3D face.
				if(playerIndex == 0)
				{
					tmppai.ReColor();
				}
                
                
                if (tmppai.Visible)
                {
                    tmppai.To3D = true;
                }
            }

            // Player 0 lays its non-Anpu tiles down first, waits, then lays the Anpu tiles down
            // tinted col_Gangpai; both groups stop taking events.
            if (playerIndex == 0)
            {
                foreach (Majiang tmppai in AllPai[playerIndex])
                {
                    if (tmppai.Visible && !GameRun.Self.Anpu.Contains(tmppai.PaiVal))
                    {
                        tmppai.animation.Play("mjDaopai");
                        tmppai.EventsEnable = false;
                    }
                    
                }

                yield return new WaitForSeconds(0.5f);

                foreach (Majiang tmppai in AllPai[playerIndex])
                {
                    if (tmppai.Visible && GameRun.Self.Anpu.Contains(tmppai.PaiVal))
                    {
                        tmppai.animation.Play("mjDaopai");
                        tmppai.ChangeColor(PaiArr.col_Gangpai);
                        tmppai.EventsEnable = false;
                    }
                    
                }
            }
            else
            {
                // The first annum visible slots from slot 1 are skipped and each later visible
                // slot takes the next seepai value, so seepai needs one entry per visible slot in
                // 1..13 past annum.
                int idx = 0 , sidx = 0;
                ////first set seepai
                for (int i = 1; i < cnPaiNum; i++)
                {
                    if (AllPai[playerIndex][i].Visible)
                    {
                        if (idx < annum)
                        {
                            idx++;
                        }
                        else
                        {
                            AllPai[playerIndex][i].PaiVal = seepai[sidx];
                            PaiArr.setLaiziFlgToPai(AllPai[playerIndex][i]);
                            sidx++;
                        }
                    }
                }

                yield return new WaitForSeconds(0.5f);
                // Sorting after the values are written can reorder the slots, so the annum count
                // is redone on the new order before the fall animation.
                SortHandsPai(playerIndex, false);
				
                idx = 0;sidx = 0;
                for (int i = 1; i < cnPaiNum; i++)
                {
                    if (AllPai[playerIndex][i].Visible)
                    {
                        if (idx < annum)
                        {
                            idx++;
                        }
                        else
                        {
                            AllPai[playerIndex][i].animation.Play("mjDaopai");
                            sidx++;
                        }
                    }
                }
				
				// A visible slot 0 shows GameRun.Self.ReconcetMopai.
				if(AllPai[playerIndex][0].Visible)
				{
					AllPai[playerIndex][0].PaiVal = GameRun.Self.ReconcetMopai;
	                PaiArr.setLaiziFlgToPai(AllPai[playerIndex][0]);
				}
                yield return new WaitForSeconds(0.5f);

				// The first annum visible slots play mjPupai and get PaiVal 1 and Huase Hua;
				// SetLeftPai later reads PaiVal 1 as the start of a concealed run of three. The
				// loop breaks at the first visible slot past annum.
				idx = 0;
                for (int i = 1; i < cnPaiNum; i++)
                {
                    if (AllPai[playerIndex][i].Visible)
                    {
                        if (idx < annum)
                        {
                            AllPai[playerIndex][i].animation.Play("mjPupai");
                            AllPai[playerIndex][i].PaiVal = 1;
                            AllPai[playerIndex][i].Huase = PaiHuase.Hua;
                            idx += 1;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            // Same stages and data as above, with each clip forced to its last frame and no waits.
            foreach (Majiang tmppai in AllPai[playerIndex])
            {
				if(playerIndex == 0)
				{
					tmppai.ReColor();
				}
                
                if (tmppai.Visible)
                {
                    tmppai.To3D = true;
                }
            }

            if (playerIndex == 0)
            {
                foreach (Majiang tmppai in AllPai[playerIndex])
                {
                    if (tmppai.Visible && !GameRun.Self.Anpu.Contains(tmppai.PaiVal))
                    {
                        tmppai.animation.Play("mjDaopai");
                        tmppai.animation["mjDaopai"].normalizedTime = 1.0f;
                    }
                }
                foreach (Majiang tmppai in AllPai[playerIndex])
                {
                    if (tmppai.Visible && GameRun.Self.Anpu.Contains(tmppai.PaiVal))
                    {
                        tmppai.animation.Play("mjDaopai");
                        tmppai.ChangeColor(PaiArr.col_Gangpai);
                        tmppai.animation["mjDaopai"].normalizedTime = 1.0f;
                    }
                }
            }
            else
            {
                int idx = 0, sidx = 0;
                ////first set seepai
                for (int i = 1; i < cnPaiNum; i++)
                {
                    if (AllPai[playerIndex][i].Visible)
                    {
                        if (idx < annum)
                        {
                            idx++;
                        }
                        else
                        {
                            AllPai[playerIndex][i].PaiVal = seepai[sidx];
                            PaiArr.setLaiziFlgToPai(AllPai[playerIndex][i]);
                            sidx++;
                        }
                    }
                }

				// Sorts after writing seepai, as above, before the counts are redone.
				SortHandsPai(playerIndex, false);
				idx = 0;sidx = 0;
                for (int i = 1; i < cnPaiNum; i++)
                {
                    if (AllPai[playerIndex][i].Visible)
                    {
                        if (idx < annum)
                        {
                            idx++;
                        }
                        else
                        {
                            AllPai[playerIndex][i].animation.Play("mjDaopai");
                            AllPai[playerIndex][i].animation["mjDaopai"].normalizedTime = 1.0f;
                            sidx++;
                        }
                    }
                }
				if(AllPai[playerIndex][0].Visible)
				{
					AllPai[playerIndex][0].PaiVal = GameRun.Self.ReconcetMopai;
	                PaiArr.setLaiziFlgToPai(AllPai[playerIndex][0]);
				}
				idx = 0;
                for (int i = 1; i < cnPaiNum; i++)
                {
                    if (AllPai[playerIndex][i].Visible)
                    {
                        if (idx < annum)
                        {
                            AllPai[playerIndex][i].animation.Play("mjPupai");
                            AllPai[playerIndex][i].animation["mjPupai"].normalizedTime = 1.0f;
                            AllPai[playerIndex][i].PaiVal = 1;
                            AllPai[playerIndex][i].Huase = PaiHuase.Hua;
                            idx += 1;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
        }
    }

    IEnumerator PlaydaopaiSound()
    {
        // The 0.1 second wait lets the sound follow the start of the fall animations.
        yield return new WaitForSeconds(0.1f);
        SoundHelper.Self.PlaySound("daopai", SoundType.majiangSound);
    }

    public void ReConncet(byte[] hands, List<byte> mypai)
    {

        // Rebuilds the table after reconnecting: each other seat j shows its first hands[j] slots
        // and is sorted without animation, then player 0's first mypai.Count slots get those
        // values as 2D faces with laizi flags, are sorted and enabled for clicks.
        for (byte j = 1; j < cnPlayerNum; j++)
        {
            for (byte i = 0; i < hands[j]; i++)
            {
                AllPai[j][i].Visible = true;
            }
            SortHandsPai(j, false);
        }
        for (int j = 0; j < mypai.Count; j++)
        {
            AllPai[0][j].PaiVal = mypai[j];
            AllPai[0][j].To2D = true;
            PaiArr.setLaiziFlgToPai(AllPai[0][j]);
        }
        SortHandsPai(0, false);
		ReConncetEnable();
    }
	
	/// <summary>
	/// Enables events on all 14 player 0 slots, hidden ones included.
	/// </summary>
	void ReConncetEnable()
	{
			foreach (Majiang tmp in AllPai[0])
            {
               tmp.EventsEnable = true;
            }
	}

    /// <summary>
    /// Applies one back color index to every tile of every seat.
    /// </summary>
    public void SetBackColor(int index)
    {
        for (int j = 0; j < cnPlayerNum; j++)
        {
            foreach (Majiang tmppai in AllPai[j])
            {
                tmppai.BackColorIndex = index;
            }
        }
    }
	
	//玩家杠牌，直接将该种牌全部换为花牌
	public void changeHuase(byte playerindex, byte annum)
	{
		// For player 0 the visible tiles with Anpu values become Hua; for other seats the first
		// annum visible slots from slot 1 become Hua. The non-animated sort then places the Hua
		// tiles together, since Huase is the first sort key among visible tiles.
		if(playerindex == 0)
		{
			foreach(Majiang tmp in AllPai[0])
			{
				if(tmp.Visible && GameRun.Self.Anpu.Contains(tmp.PaiVal))
				{
					tmp.Huase = PaiHuase.Hua;
				}
			}
		}
		else
		{
			int idx = 0;
            for (int i = 1; i < AllPai[playerindex].Count; i++)
            {
				if(AllPai[playerindex][i].Visible)
				{
					if(idx < annum)
					{
						AllPai[playerindex][i].Huase = PaiHuase.Hua;
						idx++;
					}
				}
				
			}
		}
		SortHandsPai(playerindex, false);
	}
}
