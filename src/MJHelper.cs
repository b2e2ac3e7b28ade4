/*
 * Tracks the local player's concealed hand as a count per tile value, and from it works out which
 * actions are possible now, which tiles would complete the hand, and which discards keep it
 * waiting. AddPai and Oper keep the counts current; each Check method first clears the shared
 * static CurrOper and then refills it, and a possible win appends OPER_HU and sends 4_22 to ask
 * the server for the win type. AskHuCallBack stores the reply in flgIsZahu and IsAskingHu. Win
 * tests set aside the GameRun.Anpu triplets, take laizi out as free wildcards and search
 * recursively for one pair plus melds.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 牌算胡工具: 记录自己的手牌和碰牌, 算出当前可进行的操作(CurrOper), 亮倒, 暗铺和可胡的牌.
/// 牌值: 1-7 字牌(不成顺), 10-18 条, 21-29 万, 32-40 筒. 癞子在胡牌时是万能牌;
/// 癞子和痞子不用来吃碰杠, 在手里时可以癞子杠/痞子杠打出.
/// </summary>
public class MJHelper
{
    /// <summary>
    /// Counts are indexed directly by tile value (up to 40), so CNT_MAX has to stay above the
    /// largest value.
    /// </summary>
    private const int CNT_MAX = 46;

    // 本局所用的牌(84张: 中发白, 条, 筒), 列出可胡的牌时只看这些
    private static readonly byte[] GamePai = { 5, 6, 7, 10, 11, 12, 13, 14, 15, 16, 17, 18,
                                               32, 33, 34, 35, 36, 37, 38, 39, 40 };

    public static List<OPERRet> CurrOper = new List<OPERRet>();    //当前可进行的操作, 胡总在最后(炸胡时UIOperHelper删除最后一个)

    public static bool IsAskingHu;                                  //正在向服务器询问胡牌(4_22)

    public static bool flgIsZahu;                                   //服务器回复胡型为0: 炸胡

    public static bool dianpao;                                     //当前的胡是别人打出的牌, 过了之后本轮不能再胡

    /// <summary>
    /// Laizi and pizi are counted here too; IsHu moves laizi out of the counts itself.
    /// </summary>
    int[] cnt = new int[CNT_MAX];                                   //手牌每种牌的张数

    /// <summary>
    /// Only values in here are offered as BGANG by AddGang, and CheckLiangGang lets them gang
    /// straight after a draw.
    /// </summary>
    List<byte> pengArr = new List<byte>();                          //碰出的牌(补杠之后手里不会再有这种牌)

    List<byte> laizi = new List<byte>();                            //癞子牌

    List<byte> pizi = new List<byte>();                             //痞子牌

    public void Init()
    {
        System.Array.Clear(cnt, 0, CNT_MAX);
        pengArr.Clear();
        laizi.Clear();
        pizi.Clear();
        CurrOper.Clear();
        IsAskingHu = false;
        flgIsZahu = false;
        dianpao = false;
    }

    /// <summary>
    /// 开局发到的手牌
    /// </summary>
    public void AddPai(List<byte> paiArr)
    {
        // Init also clears laizi and pizi, so SetLaizi has to come after this call, as ReConncet
        // does.
        Init();
        foreach (byte p in paiArr)
        {
            cnt[p]++;
        }
    }

    /// <summary>
    /// 摸到一张牌(抓牌, 杠后补牌, 海底捞)
    /// </summary>
    public void AddPai(PaiOper oper, byte pai)
    {
        // Every kind of draw just adds one to the count for pai.
        cnt[pai]++;
    }

    public void SetLaizi(List<byte> laiziArr, List<byte> gangArr)
    {
        // Copies both lists, so later changes to the caller's lists do not change the wildcard
        // tests.
        laizi = new List<byte>(laiziArr);
        pizi = new List<byte>(gangArr);
    }

    /// <summary>
    /// 自己的操作被服务器确认: 从手牌中拿掉用掉的牌. 吃的牌值是顺子最小的一张.
    /// </summary>
    public void Oper(PaiOper oper, byte pai)
    {
        // Counts drop by the tiles that left the hand; for CHI_L with pai 11, 11 is the claimed
        // discard and 12 and 13 are removed.
        switch (oper)
        {
            case PaiOper.OPER_CHUPAI:
            case PaiOper.OPER_BGANG:
            case PaiOper.OPER_PIZI:
            case PaiOper.OPER_LAIZIG:
            case PaiOper.OPER_BUHUA:
                Remove(pai, 1);
                break;
            case PaiOper.OPER_CHI_L:
                Remove(pai + 1, 1);
                Remove(pai + 2, 1);
                break;
            case PaiOper.OPER_CHI_M:
                Remove(pai, 1);
                Remove(pai + 2, 1);
                break;
            case PaiOper.OPER_CHI_R:
                Remove(pai, 1);
                Remove(pai + 1, 1);
                break;
            // Peng takes two from the hand and records the value so a drawn fourth tile can be
            // offered as BGANG.
            case PaiOper.OPER_PENG:
                Remove(pai, 2);
                pengArr.Add(pai);
                break;
            // Three leave the hand because the fourth is the discard.
            case PaiOper.OPER_MGANG:
                Remove(pai, 3);
                break;
            case PaiOper.OPER_AGANG:
                Remove(pai, 4);
                break;
        }
    }

    void Remove(int pai, int n)
    {
        // Clamps at zero, so removing more than is held leaves 0 instead of a negative count.
        cnt[pai] = cnt[pai] > n ? cnt[pai] - n : 0;
    }

    /// <summary>
    /// 手里这种牌是否正好有n张(碰之前有3张则碰后不能再补杠)
    /// </summary>
    public bool CheckPaicount(byte pai, int n)
    {
        return cnt[pai] == n;
    }

    /// <summary>
    /// 别人打出一张牌: 碰, 明杠, 吃(只吃上家), 点炮胡
    /// </summary>
    public void CheckOper(Majiang mj, bool flgHaidilaoqian)
    {
        // Begin clears CurrOper and dianpao, so nothing carries over from the previous check.
        Begin();
        GameRun g = GameRun.Self;
        byte v = mj.PaiVal;
        // Laizi and pizi discards are never claimed for peng, chi or gang; only the win test below
        // still sees them.
        if (!Spec(v))
        {
            if (!g.Liangdao[0])
            {
                if (cnt[v] >= 2)
                {
                    CurrOper.Add(new OPERRet(PaiOper.OPER_PENG, v));
                }
                //上家(index 2)打的牌才能吃
                if (mj.Owner == 2)
                {
                    // Each chi shape must lie in one suit: a discard of 17 fails 17-18-19 (19 has
                    // no suit) but checks 16-17-18 and 15-16-17.
                    if (Seq(v) && Has(v + 1) && Has(v + 2))
                    {
                        CurrOper.Add(new OPERRet(PaiOper.OPER_CHI_L, v));
                    }
                    if (Seq(v - 1) && Has(v - 1) && Has(v + 1))
                    {
                        CurrOper.Add(new OPERRet(PaiOper.OPER_CHI_M, (byte)(v - 1)));
                    }
                    if (Seq(v - 2) && Has(v - 2) && Has(v - 1))
                    {
                        CurrOper.Add(new OPERRet(PaiOper.OPER_CHI_R, (byte)(v - 2)));
                    }
                }
            }
            // A claimed gang needs exactly three in hand, is not offered when flgHaidilaoqian is
            // set, and after liangdao only for values in LiangcanGang.
            if (cnt[v] == 3 && !flgHaidilaoqian && (!g.Liangdao[0] || g.LiangcanGang.Contains(v)))
            {
                CurrOper.Add(new OPERRet(PaiOper.OPER_MGANG, v));
            }
        }
        // Winning on a discard sets dianpao; the Begin of the next check resets it.
        if (g.canhu && HuWith(v))
        {
            dianpao = true;
            AddHu(v);
        }
    }

    /// <summary>
    /// 自己摸牌之后: 自摸胡, 暗杠, 补杠, 癞子杠, 痞子杠; 快到海底时不能杠
    /// </summary>
    public void CheckOperZimo(byte pai, bool flgHaidilaoqian)
    {
        Begin();
        // With flgHaidilaoqian set, no gang is offered, only a possible win.
        if (!flgHaidilaoqian)
        {
            AddGang();
        }
        // cnt already includes the drawn tile here; Hand only sets the Anpu triplets aside.
        if (IsHu(Hand()))
        {
            AddHu(pai);
        }
    }

    /// <summary>
    /// 吃碰之后还可以杠的牌(不能胡)
    /// </summary>
    public void CheckOperNoHu(bool flgHaidilaoqian)
    {
        Begin();
        if (!flgHaidilaoqian)
        {
            AddGang();
        }
    }

    /// <summary>
    /// 抢杠胡: 别人补杠的那张牌
    /// </summary>
    public void CheckOperQG(Majiang mj)
    {
        Begin();
        // Only a win is checked: robbing a gang offers no other action.
        if (GameRun.Self.canhu && HuWith(mj.PaiVal))
        {
            dianpao = true;
            AddHu(mj.PaiVal);
        }
    }

    /// <summary>
    /// 海底捞: 最后一张牌只能胡
    /// </summary>
    public void CheckHaidinao(byte pai)
    {
        Begin();
        if (IsHu(Hand()))
        {
            AddHu(pai);
        }
    }

    /// <summary>
    /// 亮倒之后还能杠的牌(GameRun.LiangcanGang): 不改变所听的牌的杠, 以及不动手牌的补杠, 癞子杠, 痞子杠
    /// </summary>
    /// <param name="zimo">true - 自己摸的牌; false - 别人打出的牌</param>
    public void CheckLiangGang(bool zimo, byte pai)
    {
        List<byte> canGang = GameRun.Self.LiangcanGang;
        canGang.Clear();
        // Works on a copy of the counts, and LiangcanGang is rebuilt from empty on each call.
        int[] t = (int[])cnt.Clone();
        if (zimo)
        {
            // A drawn tile is removed from the copy first, giving the hand before the draw; laizi,
            // pizi and peng values are added at once.
            t[pai]--;
            if (Spec(pai) || pengArr.Contains(pai))
            {
                canGang.Add(pai);
                return;
            }
        }
        // A triplet may gang only if removing it leaves the waits unchanged: both lists must be
        // non-null and equal in the fixed GamePai order.
        if (t[pai] == 3 && !Spec(pai))
        {
            List<byte> before = Canhu(t);
            t[pai] -= 3;
            List<byte> after = Canhu(t);
            if (before != null && after != null && before.SequenceEqual(after))
            {
                canGang.Add(pai);
            }
        }
    }

    /// <summary>
    /// 打出一张后还在听牌就可以亮倒: 设置canliangdao, Ancandachu(可以打的牌), canAnpu(可以暗铺的刻子)
    /// </summary>
    public void Checkliangdao()
    {
        GameRun g = GameRun.Self;
        g.canliangdao = false;
        g.Ancandachu.Clear();
        g.canAnpu.Clear();
        // Liangdao is only possible with 3n+2 tiles, that is, just before a discard; for other
        // counts the cleared flags stay cleared.
        if (cnt.Sum() % 3 != 2)
        {
            return;
        }
        g.Ancandachu.AddRange(Dachu(new List<byte>()));
        if (g.Ancandachu.Count == 0)
        {
            return;
        }
        g.canliangdao = true;
        for (byte v = 1; v < CNT_MAX; v++)
        {
            // A triplet can be hidden as anpu if, with it set aside, at least one discard still
            // leaves the hand waiting.
            if (cnt[v] >= 3 && !Spec(v) && Dachu(new List<byte> { v }).Count > 0)
            {
                g.canAnpu.Add(v);
            }
        }
        //胡要留在最后
        int idx = CurrOper.FindIndex(o => o.Oper == PaiOper.OPER_HU);
        // FindIndex gives -1 when there is no HU, which puts LIANGDAO at the end; otherwise it
        // goes just before HU.
        CurrOper.Insert(idx < 0 ? CurrOper.Count : idx, new OPERRet(PaiOper.OPER_LIANGDAO, 0));
    }

    /// <summary>
    /// 选了暗铺(GameRun.Anpu)之后还可以选的刻子; 已选的也留在里面以便撤销
    /// </summary>
    public void CanAnpu()
    {
        GameRun g = GameRun.Self;
        g.canAnpu.Clear();
        // Chosen values are added first so the player can deselect them.
        g.canAnpu.AddRange(g.Anpu);
        for (byte v = 1; v < CNT_MAX; v++)
        {
            // Each further triplet is offered only if, together with all chosen ones, some discard
            // still keeps the hand waiting.
            if (cnt[v] >= 3 && !Spec(v) && !g.Anpu.Contains(v))
            {
                List<byte> tmp = new List<byte>(g.Anpu);
                tmp.Add(v);
                if (Dachu(tmp).Count > 0)
                {
                    g.canAnpu.Add(v);
                }
            }
        }
    }

    /// <summary>
    /// 暗铺确定之后可以打出的牌
    /// </summary>
    public void CheckAnpuafter()
    {
        GameRun g = GameRun.Self;
        g.Ancandachu.Clear();
        g.Ancandachu.AddRange(Dachu(g.Anpu));
    }

    /// <summary>
    /// 给出每种牌的张数, 列出可以胡的牌; 没有则返回null
    /// </summary>
    public List<byte> Getcanhu(byte[] cntArr)
    {
        int[] t = new int[CNT_MAX];
        // Copies at most CNT_MAX entries and leaves the rest zero, so a shorter array is fine and
        // a longer one is cut off.
        for (int i = 0; i < cntArr.Length && i < CNT_MAX; i++)
        {
            t[i] = cntArr[i];
        }
        return Canhu(t);
    }

    /// <summary>
    /// 断线重连: 重建手牌, 癞子, 痞子和碰牌
    /// </summary>
    public void ReConncet(List<byte> laiziArr, List<byte> piziArr, List<byte> mypai, List<byte> cpg, List<PaiOper> operArr)
    {
        // AddPai calls Init, so peng history, laizi and flags from before the disconnect are
        // cleared first.
        AddPai(mypai);
        SetLaizi(laiziArr, piziArr);
        // cpg and operArr are paired by index; only peng entries are kept, since pengArr is what
        // later BGANG checks read.
        for (int i = 0; i < cpg.Count; i++)
        {
            if (operArr[i] == PaiOper.OPER_PENG)
            {
                pengArr.Add(cpg[i]);
            }
        }
    }

    /// <summary>
    /// 询问胡牌的回复(4_22): 胡型为0则是炸胡
    /// </summary>
    public static void AskHuCallBack(byte hupai, long hutype)
    {
        // Win type 0 sets flgIsZahu; any other value clears it.
        flgIsZahu = hutype == 0;
        IsAskingHu = false;
    }

    void Begin()
    {
        CurrOper.Clear();
        dianpao = false;
    }

    // 可以胡时加入胡操作(放在最后)并向服务器询问胡型, UIOperHelper等到回复之后才显示
    void AddHu(byte pai)
    {
        CurrOper.Add(new OPERRet(PaiOper.OPER_HU, pai));
        // Resets any earlier answer; IsAskingHu stays true until AskHuCallBack runs.
        flgIsZahu = false;
        IsAskingHu = true;
        GameMsg.Self.SendMsg_4_22();
    }

    // 自己回合的杠; 亮倒之后只有LiangcanGang里的
    void AddGang()
    {
        GameRun g = GameRun.Self;
        for (byte v = 1; v < CNT_MAX; v++)
        {
            // Tests in order laizi, pizi, four of a kind, peng: a laizi held four times becomes
            // LAIZIG, not AGANG, and one copy is enough.
            PaiOper op = PaiOper.OPER_NULL;
            if (cnt[v] == 0)
            {
                continue;
            }
            else if (laizi.Contains(v))
            {
                op = PaiOper.OPER_LAIZIG;
            }
            else if (pizi.Contains(v))
            {
                op = PaiOper.OPER_PIZI;
            }
            else if (cnt[v] == 4)
            {
                op = PaiOper.OPER_AGANG;
            }
            else if (pengArr.Contains(v) && !g.notBugang.Contains(v))
            {
                op = PaiOper.OPER_BGANG;
            }
            if (op != PaiOper.OPER_NULL && (!g.Liangdao[0] || g.LiangcanGang.Contains(v)))
            {
                CurrOper.Add(new OPERRet(op, v));
            }
        }
    }

    // 打出哪些牌之后还在听牌(anpu: 暗铺的刻子, 不参与)
    List<int> Dachu(List<byte> anpu)
    {
        List<int> ret = new List<int>();
        // Each candidate discard is removed from the copy, tested with Canhu and put back, so t is
        // unchanged between candidates.
        int[] t = (int[])cnt.Clone();
        foreach (byte a in anpu)
        {
            t[a] -= 3;
        }
        for (int d = 1; d < CNT_MAX; d++)
        {
            if (t[d] > 0)
            {
                t[d]--;
                if (Canhu(t) != null)
                {
                    ret.Add(d);
                }
                t[d]++;
            }
        }
        return ret;
    }

    List<byte> Canhu(int[] t)
    {
        // Returns null, not an empty list, when no tile completes the hand; callers test for null.
        List<byte> ret = null;
        foreach (byte p in GamePai)
        {
            // A value already held four times cannot be drawn again, so it is skipped.
            if (t[p] < 4)
            {
                t[p]++;
                if (IsHu(t))
                {
                    if (ret == null)
                    {
                        ret = new List<byte>();
                    }
                    ret.Add(p);
                }
                t[p]--;
            }
        }
        return ret;
    }

    bool HuWith(byte pai)
    {
        int[] t = Hand();
        t[pai]++;
        return IsHu(t);
    }

    // 算胡的手牌: 暗铺的刻子(GameRun.Anpu)只当刻子, 不参与, 和Dachu一样; 暗杠之后已不在手里
    int[] Hand()
    {
        int[] t = (int[])cnt.Clone();
        foreach (byte a in GameRun.Self.Anpu)
        {
            // The guard keeps counts from going negative when fewer than three of an Anpu value
            // remain.
            if (t[a] >= 3)
            {
                t[a] -= 3;
            }
        }
        return t;
    }

    // 3n+2张: 七对(满手14张), 或者n组刻子/顺子加一对; 癞子补任何空缺
    bool IsHu(int[] c)
    {
        // Works on a copy because laizi counts are zeroed and tiles are taken out during the
        // search.
        int[] t = (int[])c.Clone();
        int w = 0, n = 0, odd = 0;
        foreach (byte l in laizi)
        {
            w += t[l];
            t[l] = 0;
        }
        for (int i = 0; i < CNT_MAX; i++)
        {
            n += t[i];
            odd += t[i] % 2;
        }
        // The total including wildcards must be 3n+2: 14 passes, 13 does not.
        if ((n + w) % 3 != 2)
        {
            return false;
        }
        // Seven pairs: every odd count is paired with a wildcard, e.g. five pairs plus two singles
        // plus two laizi gives odd 2 and w 2.
        if (n + w == 14 && odd <= w)
        {
            return true;
        }
        // Tries each value as the pair, with one wildcard when only one tile is held: for t[i] 1
        // and w 1, k is 1 and Melds gets w 0.
        for (int i = 1; i < CNT_MAX; i++)
        {
            int k = t[i] < 2 ? t[i] : 2;
            if (k > 0 && 2 - k <= w)
            {
                t[i] -= k;
                bool ok = Melds(t, w - 2 + k);
                t[i] += k;
                if (ok)
                {
                    return true;
                }
            }
        }
        // Last option: the pair is two wildcards, which leaves w-2 for the melds.
        return w >= 2 && Melds(t, w - 2);
    }

    // 剩下的牌(和w张癞子)全部组成刻子或顺子
    bool Melds(int[] t, int w)
    {
        // Always takes the lowest remaining value first; every meld holding it starts at it or up
        // to two below, which bounds the search.
        int v = 1;
        while (v < CNT_MAX && t[v] == 0)
        {
            v++;
        }
        if (v == CNT_MAX)
        {
            // Leftover wildcards must form whole triplets: w 3 passes, w 1 or 2 fails.
            return w % 3 == 0;
        }
        // Triplet from up to three held tiles plus wildcards: t[v] 2 and w 1 uses both tiles and
        // one wildcard.
        int k = t[v] < 3 ? t[v] : 3;
        if (3 - k <= w)
        {
            t[v] -= k;
            bool ok = Melds(t, w - 3 + k);
            t[v] += k;
            if (ok)
            {
                return true;
            }
        }
        //含v的顺子, v前面的位置只能是癞子
        for (int s = v - 2; s <= v; s++)
        {
            if (!Seq(s))
            {
                continue;
            }
            int need = 0;
            for (int i = s; i < s + 3; i++)
            {
                need += t[i] == 0 ? 1 : 0;
            }
            if (need > w)
            {
                continue;
            }
            // used records which positions gave a real tile, so exactly those are restored after
            // the recursion.
            bool[] used = new bool[3];
            for (int i = 0; i < 3; i++)
            {
                used[i] = t[s + i] > 0;
                t[s + i] -= used[i] ? 1 : 0;
            }
            bool ok = Melds(t, w - need);
            for (int i = 0; i < 3; i++)
            {
                t[s + i] += used[i] ? 1 : 0;
            }
            if (ok)
            {
                return true;
            }
        }
        return false;
    }

    // s, s+1, s+2 是同一门的顺子
    static bool Seq(int s)
    {
        // Honors 1-7 have suit -1 and never form runs; checking s and s+2 suffices because each
        // suit is a contiguous nine-value block.
        return Suit(s) >= 0 && Suit(s) == Suit(s + 2);
    }

    static int Suit(int v)
    {
        // Blocks of 11 from 10: 10-18 give 0, 21-29 give 1, 32-40 give 2; 19, 20, 30, 31 and
        // anything outside 10-40 give -1.
        return v >= 10 && v <= 40 && (v - 10) % 11 <= 8 ? (v - 10) / 11 : -1;
    }

    // 手里有这张牌, 且不是癞子痞子(可以用来吃)
    bool Has(int v)
    {
        return cnt[v] > 0 && !Spec((byte)v);
    }

    bool Spec(byte v)
    {
        return laizi.Contains(v) || pizi.Contains(v);
    }
}
