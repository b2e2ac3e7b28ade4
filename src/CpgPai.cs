/*
 * Shows three players' chow, pung and kong melds with four PlayerOper groups of four hidden tile
 * objects per player, created in Start under each KeyPoint. CpgPai.ShowOper chooses the group, the
 * first whose oper is OPER_NULL for a new meld or the matching pung for an added kong.
 * PlayerOper.ShowOper then sets values and faces and animates the matching tile in from
 * PaiArr.CurrDachupai. Every lookup reads each group's oper, so Init must reset it before a new
 * game. ReConnect replays recorded melds through the same path, and SetLeftPai later fills in
 * concealed kong values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CpgPai : PaiArr
{
    const int cnOperNum = 4;     //吃碰杠牌组长度
    /// <summary>
    /// Extra gap between meld groups, half a tile width.
    /// </summary>
    readonly Vector3 Oper_width = 0.5f * xoffset;   //组头间隔
    private List<PlayerOper>[] AllOper = new List<PlayerOper>[cnPlayerNum];    //所有牌组
    Vector3[] allPaiPos = new Vector3[16];   //所有牌牌位置
    List<int> PaiIndex = new List<int>();
    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < AllOper.Length; i++)
        {
            AllOper[i] = new List<PlayerOper>();
        }
        InitAllPos();
        for (int i = 0; i < cnPlayerNum; i++)   //迭代玩家       
        {
            for (int j = 0; j < 4; j++)  //迭代 组头数量
            {
                PlayerOper group = new PlayerOper();
                AllOper[i].Add(group);
                for (int k = 0; k < PlayerOper.cnOpersiteNum; k++)  //迭代组数量
                {
                    //每一张牌
                    int index = PlayerOper.cnOpersiteNum * j + k;
                    // Group j's tile k takes slot 4*j+k from InitAllPos.
                    GameObject p1 = Instantiate(PrefPai) as GameObject;
                    p1.transform.parent = KeyPoint[i];
                    p1.transform.localRotation = Quaternion.identity;
                    p1.transform.localPosition = allPaiPos[index];
                    Majiang Pai = p1.GetComponent<Majiang>();
                    Pai.LocalPos = Pai.transform.localPosition;
                    AllOper[i][j].paiArr[k] = Pai;
                    AllOper[i][j].paiArr[k].Visible = false;
                }
                // PlayerOper.Init walks paiArr, so it may only run after all four tiles are
                // assigned; it also sets oper to OPER_NULL, which marks the group free.
                group.Init();
            }
        }
    }

    /// <summary>
    /// 初始化牌位置
    /// </summary>
    void InitAllPos()
    {
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < PlayerOper.cnOpersiteNum; j++)
            {
                int index = PlayerOper.cnOpersiteNum * i + j;
                // The fourth tile is not placed in line: it takes the middle tile's position
                // (index-2, already computed with its jitter) shifted by -yoffset, so it sits over
                // the middle of the three.
                if (j == 3)
                {
                    allPaiPos[index] = allPaiPos[index - 2] - yoffset;
                }
                else
                {
                    // The first three tiles are xoffset apart and each group starts 3.5 tile
                    // widths after the previous one: group 1, tile 0 is at 3*xoffset + 0.5*xoffset
                    // = 3.5*xoffset.
                    allPaiPos[index] = (xoffset * (i * 3 + j) + Oper_width * i);
                }
                allPaiPos[index] += zoffset * Random.Range(-1f, 1f) * 0.03f;
            }
        }
    }
    /// <summary>
    /// 退出房间 重新开始时需要调用该方法先初始化
    /// </summary>
    public void Init()
    {
        foreach (List<PlayerOper> lt in AllOper)
        {
            foreach (PlayerOper p in lt)
            {
                p.Init();
            }
        }
    }
    /// <summary>
    /// 变色显示某张牌
    /// </summary>
    /// <param name="val"></param>
    public void FindPaiChangecol(byte val)
    {
        //检测玩家吃碰杠牌并且将牌变色
        for (int playerindex = 0; playerindex < cnPlayerNum; playerindex++)
        {
            for (int i = 0; i < 4; i++)
            {
                if (AllOper[playerindex][i] != null)
                {
                    for (int j = 0; j < PlayerOper.cnOpersiteNum; j++)
                    {
                        // Concealed-kong groups are never recoloured, whatever their values, and
                        // hidden tiles are skipped too.
                        if (AllOper[playerindex][i].paiArr[j].Visible && AllOper[playerindex][i].paiArr[j].PaiVal == val
                            && AllOper[playerindex][i].oper != PaiOper.OPER_AGANG)
                        {
                            AllOper[playerindex][i].paiArr[j].ChangeColor(col_SamePai);
                            GameRun.Self.bianse.Add(AllOper[playerindex][i].paiArr[j]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 显示某玩家的操作（存在吃碰杠暗杠牌）
    /// </summary>
    /// <param name="playerIndex"></param>玩家索引
    /// <param name="oper"></param>操作
    /// <param name="val"></param>牌值
    public void ShowOper(byte playerIndex, PaiOper oper, byte val)
    {
        // The same time drives the meld animation and the delay before the second sound in
        // PlaySound.
        float AnimTime = 0.3f;
        if (oper == PaiOper.OPER_CHI_L || oper == PaiOper.OPER_CHI_M || oper == PaiOper.OPER_CHI_R
            || oper == PaiOper.OPER_PENG || oper == PaiOper.OPER_MGANG || oper == PaiOper.OPER_AGANG)
        {

            // A new meld takes the first free group; if all four are used, nothing is shown but
            // the sound still plays.
            for (int i = 0; i < AllOper[playerIndex].Count; i++)
            {
                if (AllOper[playerIndex][i].oper == PaiOper.OPER_NULL)
                {
                    AllOper[playerIndex][i].ShowOper(playerIndex, oper, val, AnimTime);
                    break;
                }
            }
        }
        else if (oper == PaiOper.OPER_BGANG)
        {
            for (int i = 0; i < AllOper[playerIndex].Count; i++)
            {
                // An added kong extends the pung whose first tile equals val; if no pung matches,
                // nothing changes.
                if (AllOper[playerIndex][i].oper == PaiOper.OPER_PENG && AllOper[playerIndex][i].paiArr[0].PaiVal == val)
                {
                    AllOper[playerIndex][i].ShowOper(playerIndex, oper, val, AnimTime);
                    //赋值当前打出的牌（杠的那张）
                    currDachupai = AllOper[playerIndex][i].paiArr[3];
                    break;
                }
            }
        }

        // Runs for every oper, including ones neither branch handles; PlaySound plays nothing for
        // those.
        StartCoroutine(PlaySound(oper, AnimTime));
    }

    IEnumerator PlaySound(PaiOper oper,float time)
    {
        // For chow, pung and exposed kong the effect sound plays at once and daopu follows after
        // time - 0.05 seconds, 0.25 s with the 0.3 from ShowOper.
        if (oper == PaiOper.OPER_CHI_L || oper == PaiOper.OPER_CHI_M || oper == PaiOper.OPER_CHI_R
            || oper == PaiOper.OPER_PENG || oper == PaiOper.OPER_MGANG)
            {
                SoundHelper.Self.PlaySound("effChi", SoundType.effectSound);
                yield return new WaitForSeconds(time - 0.05f);
                SoundHelper.Self.PlaySound("daopu", SoundType.majiangSound);
            }
            else if (oper == PaiOper.OPER_AGANG)
            {
                SoundHelper.Self.PlaySound("daopu", SoundType.majiangSound);
            }
            else if (oper == PaiOper.OPER_BGANG)
            {
                SoundHelper.Self.PlaySound("dapai", SoundType.majiangSound);
            }
    }

    /// <summary>
    /// 断线重连
    /// </summary>
    public void ReConnect(List<byte>[] operarr, List<PaiOper>[] opertype)
    {
        // Melds are replayed per player in list order, with operarr[i][j] as the value for
        // opertype[i][j]; order matters because an added kong only finds its pung if the pung was
        // replayed first. Each replay also starts the sounds and the move animation.
        for (int i = 0; i < cnPlayerNum; i++)
        {
            for (int j = 0; j < opertype[i].Count; j++)
            {
                ShowOper((byte)i, opertype[i][j], operarr[i][j]);
            }
        }
    }
    /// <summary>
    /// 获得玩家杠牌
    /// </summary>
    /// <param name="playerindex"></param>
    /// <returns></returns>
    public List<byte> GetPlayerPai(byte playerindex)
    {
        // Returns sixteen entries per player, four per group in group order, with 0 for hidden
        // tiles, so a single pung reads as its value three times followed by thirteen zeros.
        List<byte> playerPai = new List<byte>();
        foreach (PlayerOper OperPai in AllOper[playerindex])
        {
            for (int j = 0; j < PlayerOper.cnOpersiteNum; j++)//迭代牌
            {
                if (OperPai.paiArr[j].Visible)
                {
                    playerPai.Add(OperPai.paiArr[j].PaiVal);
                }
                else
                {
                    playerPai.Add(0);
                }
            }
        }
        return playerPai;
    }
    public void SetLeftPai(List<byte>[] PlayeragangPai)
    {
        // Player 0 is skipped; only players 1 and 2 get concealed kong values here.
        for (byte playerIndex = 1; playerIndex < cnPlayerNum; playerIndex++)
        {
            int paingcount = PlayeragangPai[playerIndex].Count;
            if (paingcount < 1)
            {
                continue;
            }
            int agangcount = 0;
            // cnOpersiteNum serves here as the group count, which is also four.
            for (byte gangIndex = 0; gangIndex < PlayerOper.cnOpersiteNum; gangIndex++)
            {
                // Values go out in list order to concealed-kong groups in group order: with
                // concealed kongs in groups 0 and 2 and a list [a, b], group 0 gets a and group 2
                // gets b; surplus values are ignored.
                if (AllOper[playerIndex][gangIndex].oper == PaiOper.OPER_AGANG && agangcount < paingcount)
                {
                    for (byte PaiIndex = 0; PaiIndex < PlayerOper.cnOpersiteNum; PaiIndex++)
                    {
                        AllOper[playerIndex][gangIndex].paiArr[PaiIndex].PaiVal = PlayeragangPai[playerIndex][agangcount];
                        // Every tile of the group gets TurnRound true except index 3, which is set
                        // back to false.
                        AllOper[playerIndex][gangIndex].paiArr[PaiIndex].TurnRound = true;
                        if (PaiIndex == PlayerOper.cnOpersiteNum - 1)
                        {
                            AllOper[playerIndex][gangIndex].paiArr[PaiIndex].TurnRound = false;
                        }
                    }
                    agangcount++;
                }
            }
        }
    }
    //返回玩家暗杠的索引
    public List<byte> GetAngangIndex(byte playerIndex)
    {
        List<byte> anganindex = new List<byte>();
        // Checks all four groups and returns matching indexes in ascending order, or an empty
        // list.
        for (int i = 0; i < PlayerOper.cnOpersiteNum; i++)
        {
            if (AllOper[playerIndex][i].oper == PaiOper.OPER_AGANG)
            {
                anganindex.Add((byte)i);
            }
        }
        return anganindex;
    }
    public void SetBackColor(int index)
    {
        for (int playerindex = 0; playerindex < cnPlayerNum; playerindex++)
        {
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < PlayerOper.cnOpersiteNum; j++)
                {
                    // Every tile of every group, shown or not, gets the back colour index.
                    AllOper[playerindex][i].paiArr[j].BackColorIndex = index;
                }
            }
        }
    }
}

/// <summary>
/// 吃碰杠
/// </summary>
public class PlayerOper
{
    /// <summary>
    /// 一个操作占用牌的个数
    /// </summary>
    public const int cnOpersiteNum = 4;
    /// <summary>
    /// OPER_NULL marks the group free; the value is stored only at the end of ShowOper, and CpgPai
    /// reads it to choose groups.
    /// </summary>
    public PaiOper oper;
    /// <summary>
    /// Filled by CpgPai.Start; index 3 holds a kong's fourth tile.
    /// </summary>
    public Majiang[] paiArr = new Majiang[cnOpersiteNum];
    /// <summary>
    /// 显示某个操作
    /// </summary>
    /// <param name="playerIndex"></param>
    /// <param name="oper"></param>
    /// <param name="val"></param>
    public void ShowOper(byte playerIndex, PaiOper oper, byte val, float time)
    {
        // No case hides tiles, so an added kong keeps the pung's three tiles and only adds the
        // fourth.
        switch (oper)
        {
            case PaiOper.OPER_CHI_L:
                for (byte index = 0; index < 3; index++)
                {
                    paiArr[index].Visible = true;
                }
                // With val 5 the left chow shows 5, 6, 7.
                paiArr[0].PaiVal = val;
                paiArr[1].PaiVal = (byte)(val + 1);
                paiArr[2].PaiVal = (byte)(val + 2);
                //赋值上层mesh
                PaiArr.setLaiziFlgToPai(paiArr[0]);
                PaiArr.setLaiziFlgToPai(paiArr[1]);
                PaiArr.setLaiziFlgToPai(paiArr[2]);
                break;
            case PaiOper.OPER_CHI_M:
                for (byte index = 0; index < 3; index++)
                {
                    paiArr[index].Visible = true;
                }
                // With val 5 the middle chow shows 6, 5, 7, putting val in the middle slot.
                paiArr[0].PaiVal = (byte)(val + 1);
                paiArr[1].PaiVal = val;
                paiArr[2].PaiVal = (byte)(val + 2);
                //赋值上层mesh
                PaiArr.setLaiziFlgToPai(paiArr[0]);
                PaiArr.setLaiziFlgToPai(paiArr[1]);
                PaiArr.setLaiziFlgToPai(paiArr[2]);
                break;
            case PaiOper.OPER_CHI_R:
                for (byte index = 0; index < 3; index++)
                {
                    paiArr[index].Visible = true;
                }
                // With val 5 the right chow shows 7, 5, 6.
                paiArr[0].PaiVal = (byte)(val + 2);
                paiArr[1].PaiVal = val;
                paiArr[2].PaiVal = (byte)(val + 1);
                //赋值上层mesh
                PaiArr.setLaiziFlgToPai(paiArr[0]);
                PaiArr.setLaiziFlgToPai(paiArr[1]);
                PaiArr.setLaiziFlgToPai(paiArr[2]);
                break;
            case PaiOper.OPER_PENG:
                for (byte index = 0; index < 3; index++)
                {
                    paiArr[index].Visible = true;
                    paiArr[index].PaiVal = val;
                }
                //赋值上层mesh
                PaiArr.setLaiziFlgToPai(paiArr[0]);
                PaiArr.setLaiziFlgToPai(paiArr[1]);
                PaiArr.setLaiziFlgToPai(paiArr[2]);
                break;
            case PaiOper.OPER_MGANG:
                for (byte index = 0; index < cnOpersiteNum; index++)
                {
                    paiArr[index].Visible = true;
                    paiArr[index].PaiVal = val;
                }
                //赋值上层mesh
                PaiArr.setLaiziFlgToPai(paiArr[0]);
                PaiArr.setLaiziFlgToPai(paiArr[1]);
                PaiArr.setLaiziFlgToPai(paiArr[2]);
                PaiArr.setLaiziFlgToPai(paiArr[3]);
                break;
            case PaiOper.OPER_AGANG:
                for (byte index = 0; index < cnOpersiteNum; index++)
                {
                    paiArr[index].Visible = true;
                    // All four tiles are face down via TurnRound and setLaiziFlgToPai is not
                    // applied; only for player 0 is index 3 turned back up.
                    paiArr[index].TurnRound = true;
                    paiArr[index].PaiVal = val;
                }
                if (playerIndex == 0)
                {
                    paiArr[3].TurnRound = false;
                }
                break;
            case PaiOper.OPER_BGANG:
                // Only the fourth tile is touched; the pung's three stay as they are.
                paiArr[3].Visible = true;
                paiArr[3].PaiVal = val;
                //赋值上层mesh
                PaiArr.setLaiziFlgToPai(paiArr[3]);
                break;
        }
        // The animation runs after the values are set, so ShowOperAnim can match against them.
        ShowOperAnim(time);
        this.oper = oper;
    }

    private void ShowOperAnim(float time)
    {
        // With no current discard, no tile moves.
        if (PaiArr.CurrDachupai != null)
        {
            for (byte index = 0; index < PlayerOper.cnOpersiteNum; index++)
            {
                // Only the first shown tile whose value equals the current discard moves,
                // travelling from the discard's transform over time.
                if (paiArr[index].Visible && paiArr[index].PaiVal == PaiArr.CurrDachupai.PaiVal)
                {
                    
                    Transform toTrans = paiArr[index].transform;
                    Transform fromTrans = PaiArr.CurrDachupai.transform;
                    paiArr[index].MoveTo(fromTrans, toTrans, time);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// 重置牌位置
    /// </summary>
    public void Init()
    {
        // Clearing oper frees the group for CpgPai.ShowOper.
        oper = PaiOper.OPER_NULL;
        //初始化隐藏牌
        foreach (Majiang m in paiArr)
        {
            m.Init();
        }
    }

}
