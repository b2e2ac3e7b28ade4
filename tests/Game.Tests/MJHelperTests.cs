/*
 * Tests which tile operations MJHelper offers. Each test builds a hand with Hand, feeds a
 * discarded or drawn tile to one of the Check methods, and reads the offers back through Ops as
 * OPERATION:tile pairs. Results land in the static MJHelper.CurrOper, in static flags such as
 * IsAskingHu and dianpao, and in fields of the GameRun component g. xUnit creates a new instance
 * for every test, so h and g are fresh, but the static state carries over and Dispose clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// 牌算胡工具(MJHelper): 每种操作的有无, 癞子, 七对, 海底前不杠, 亮倒/暗铺, 可胡的牌, 炸胡.
// MJHelper 写 GameRun.Self 的字段, 胡时用 GameMsg.Self 发 4_22 (未连接时不发). 单例在整个测试进程里共用:
// 这里直接设单例而不跑 Start (Start 会订阅静态事件, 留给以后的场景), 结束时还原别的测试的单例.
public class MJHelperTests : IDisposable
{
    // 13 张, 听 12 15 18
    const string Ting = "10 11 12 13 14 15 32 32 32 5 5 16 17";

    static readonly FieldInfo runSelf = typeof(GameRun).GetField("self", BindingFlags.NonPublic | BindingFlags.Static);
    static readonly FieldInfo msgSelf = typeof(GameMsg).GetField("self", BindingFlags.NonPublic | BindingFlags.Static);
    /// <summary>
    /// Field initializers run before the constructor body, so these capture the other tests'
    /// singletons before the constructor replaces them.
    /// </summary>
    readonly object oldRun = runSelf.GetValue(null), oldMsg = msgSelf.GetValue(null);
    readonly GameObject go = new GameObject("MJHelperTests");
    readonly MJHelper h = new MJHelper();
    readonly GameRun g;

    public MJHelperTests()
    {
        g = go.AddComponent<GameRun>();
        runSelf.SetValue(null, g);
        msgSelf.SetValue(null, go.AddComponent<GameMsg>());
    }

    public void Dispose()
    {
        // Answering any pending hu request clears IsAskingHu before CurrOper is emptied.
        MJHelper.AskHuCallBack(0, 1);
        MJHelper.CurrOper.Clear();
        UnityEngine.Object.Destroy(go);
        runSelf.SetValue(null, oldRun);
        msgSelf.SetValue(null, oldMsg);
    }

    static List<byte> L(string s)
    {
        // Splits on spaces and drops empty entries, so an empty string gives an empty list. Each
        // value must fit in a byte.
        return s.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(byte.Parse).ToList();
    }

    void Hand(string pai, string laizi = "", string pizi = "")
    {
        h.AddPai(L(pai));
        h.SetLaizi(L(laizi), L(pizi));
    }

    static string Ops()
    {
        // Substring(5) removes the OPER_ prefix, so OPER_CHI_L with tile 13 prints as CHI_L:13.
        return string.Join(" ", MJHelper.CurrOper.Select(o => o.Oper.ToString().Substring(5) + ":" + o.Pai));
    }

    // 打出的牌(Owner: 打出的玩家, 2 是上家)
    Majiang Tile(byte v, byte owner)
    {
        GameObject t = new GameObject("tile");
        t.transform.parent = go.transform;
        Majiang mj = t.AddComponent<Majiang>();
        mj.PaiRender = t.AddComponent<MeshRenderer>();
        mj.PaiVal = v;
        mj.Owner = owner;
        return mj;
    }

    static string Join<T>(IEnumerable<T> l)
    {
        return l == null ? "null" : string.Join(" ", l);
    }

    [Theory]
    [InlineData("32 32 10 11", 32, 1, false, "PENG:32")]
    [InlineData("32 32 32 10", 32, 1, false, "PENG:32 MGANG:32")]
    [InlineData("32 32 32 10", 32, 1, true, "PENG:32")]                          // 快到海底: 不杠
    [InlineData("11 12 14 15", 13, 2, false, "CHI_L:13 CHI_M:12 CHI_R:11")]      // 上家: 三种吃, 牌值是顺子最小的
    [InlineData("11 12 14 15", 13, 1, false, "")]                                // 下家的牌不能吃
    [InlineData("5 6 10 10", 7, 2, false, "")]                                   // 字牌不成顺
    public void Discard_offers_peng_gang_chi(string hand, byte pai, byte owner, bool haidi, string ops)
    {
        Hand(hand);
        // For hand 11 12 14 15 and a 13 from owner 2, the chis are 13 14 15, 12 13 14 and 11 12
        // 13.
        h.CheckOper(Tile(pai, owner), haidi);
        Assert.Equal(ops, Ops());
        Assert.False(MJHelper.IsAskingHu);
    }

    [Fact]
    public void Hu_on_discard_asks_server_and_is_dropped_after_pass()
    {
        Hand(Ting);
        // Ting waits on 12, 15 and 18, so an 18 from another player is a hu and starts the request
        // to the server.
        h.CheckOper(Tile(18, 1), false);
        Assert.Equal("HU:18", Ops());
        Assert.True(MJHelper.dianpao);
        Assert.True(MJHelper.IsAskingHu);
        h.CheckOperQG(Tile(15, 1));                                             // 抢杠胡
        Assert.Equal("HU:15", Ops());
        // Once g.canhu is false, neither a discarded tile nor a robbed-gang tile is offered as hu,
        // and dianpao is cleared.
        g.canhu = false;                                                        // 过了点炮
        h.CheckOper(Tile(18, 1), false);
        Assert.Equal("", Ops());
        h.CheckOperQG(Tile(15, 1));
        Assert.Equal("", Ops());
        Assert.False(MJHelper.dianpao);
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(3, false)]
    public void Self_drawn_hu_is_last_and_answer_sets_false_hu(long hutype, bool zahu)
    {
        Hand("10 10 10 10 11 12 13 14 15 16 17 18 5 5");
        h.CheckOperZimo(5, false);
        Assert.Equal("AGANG:10 HU:5", Ops());
        Assert.False(MJHelper.dianpao);
        Assert.True(MJHelper.IsAskingHu);
        // hutype 0 sets flgIsZahu and 3 leaves it false, and either answer clears the asking flag.
        // CheckOperNoHu then drops only the hu, and CheckHaidinao offers it again.
        MJHelper.AskHuCallBack(5, hutype);
        Assert.False(MJHelper.IsAskingHu);
        Assert.Equal(zahu, MJHelper.flgIsZahu);
        h.CheckOperNoHu(false);
        Assert.Equal("AGANG:10", Ops());
        h.CheckHaidinao(5);
        Assert.Equal("HU:5", Ops());
    }

    [Theory]
    [InlineData("32 32 32 32 10 11 12 5 5 6 7", 32, false, "", "", "AGANG:32")]
    [InlineData("32 32 32 32 10 11 12 5 5 6 7", 32, true, "", "", "")]
    [InlineData("10 11 12 13 14 33 7 40", 7, false, "33", "7", "PIZI:7 LAIZIG:33")]
    public void Own_turn_gangs(string hand, byte pai, bool haidi, string laizi, string pizi, string ops)
    {
        Hand(hand, laizi, pizi);
        h.CheckOperZimo(pai, haidi);
        Assert.Equal(ops, Ops());
    }

    [Fact]
    public void Added_gang_needs_a_peng_and_not_notBugang()
    {
        Hand("32 32 32 10 11 12 13");
        Assert.True(h.CheckPaicount(32, 3));
        // The peng takes two of the three 32s from the hand. The remaining one is discarded, so
        // only a newly drawn 32 offers the added gang, and listing 32 in g.notBugang withdraws
        // that offer.
        h.Oper(PaiOper.OPER_PENG, 32);
        Assert.True(h.CheckPaicount(32, 1));
        h.Oper(PaiOper.OPER_CHUPAI, 32);
        h.CheckOperZimo(13, false);
        Assert.Equal("", Ops());
        h.AddPai(PaiOper.OPER_ZHUA, 32);
        h.CheckOperZimo(32, false);
        Assert.Equal("BGANG:32", Ops());
        g.notBugang.Add(32);
        h.CheckOperZimo(32, false);
        Assert.Equal("", Ops());
    }

    [Theory]
    [InlineData(PaiOper.OPER_CHI_L, "10 11 14")]
    [InlineData(PaiOper.OPER_CHI_M, "10 12 14")]
    [InlineData(PaiOper.OPER_CHI_R, "10 13 14")]
    public void Chi_takes_the_two_other_tiles_from_hand(PaiOper oper, string left)
    {
        Hand("10 11 12 13 14");
        h.Oper(oper, 11);
        // CHI_L claims the 11 of 11 12 13 and leaves 10 11 14. CHI_M claims 12 and leaves 10 12
        // 14. CHI_R claims 13 and leaves 10 13 14.
        Assert.Equal(left, Join(Enumerable.Range(10, 5).Where(v => h.CheckPaicount((byte)v, 1))));
    }

    [Theory]
    [InlineData("10 11 13 14 15 32 32 32 5 5 16 17 18 33", "33", true)]     // 癞子补 12
    [InlineData("10 11 13 14 15 32 32 32 5 5 16 17 18 33", "", false)]
    [InlineData("17 18 33 5 5", "33", true)]                                  // 癞子当 16
    [InlineData("5 5 6 6 10 10 13 13 17 17 32 32 40 40", "", true)]         // 七对
    [InlineData("5 5 6 6 10 10 13 13 17 17 32 32 40 33", "33", true)]       // 癞子配对
    [InlineData("5 5 6 6 10 10 13 13 17 17 32 32 40 39", "", false)]
    [InlineData("5 6 7 10 10", "", false)]                                    // 字牌不成顺
    [InlineData("33 33", "33", true)]                                         // 只剩两张癞子
    public void Winning_hands(string hand, string laizi, bool hu)
    {
        Hand(hand, laizi);
        h.CheckHaidinao(5);
        Assert.Equal(hu ? "HU:5" : "", Ops());
    }

    [Theory]
    [InlineData(Ting, "", "12 15 18")]
    [InlineData("10 11 5 6", "", "null")]
    [InlineData("10 11 5 33", "33", "5 12 33")]                         // 癞子也能当胡的牌
    [InlineData("32 32 32 32", "", "null")]                                   // 没有第五张
    public void Getcanhu_lists_winning_tiles(string hand, string laizi, string canhu)
    {
        // Only laizi is set. The hand is passed as counts per tile value in 46 slots, so 5 5 gives
        // cnt[5] = 2.
        Hand("", laizi);
        byte[] cnt = new byte[46];
        foreach (byte p in L(hand))
        {
            cnt[p]++;
        }
        Assert.Equal(canhu, Join(h.Getcanhu(cnt)));
    }

    [Fact]
    public void Liangdao_offered_before_hu_with_discards_and_anpu()
    {
        Hand(Ting + " 18");
        h.CheckOperZimo(18, false);
        h.Checkliangdao();
        // Checkliangdao puts LIANGDAO:0 ahead of the HU already offered, sets g.canliangdao, and
        // fills g.Ancandachu and g.canAnpu.
        Assert.Equal("LIANGDAO:0 HU:18", Ops());
        Assert.True(g.canliangdao);
        Assert.Equal("5 10 11 12 13 14 15 16 17 18 32", Join(g.Ancandachu));
        Assert.Equal("32", Join(g.canAnpu));
        Hand("5 6 10 13 16 32 35 38 40 11 14 17 33 36");
        h.CheckOperZimo(36, false);
        h.Checkliangdao();
        Assert.False(g.canliangdao);
        Assert.Equal("", Ops());
    }

    [Fact]
    public void Anpu_picks_narrow_the_choices_and_the_discards()
    {
        Hand("16 17 17 17 18 33 35 36 37 38 38 38 39 40");
        h.Checkliangdao();
        Assert.Equal("33 38", Join(g.Ancandachu));
        Assert.Equal("17 38", Join(g.canAnpu));
        // Choosing 17 for g.Anpu makes CanAnpu narrow canAnpu to 17. CheckAnpuafter then narrows
        // Ancandachu from 33 38 to 33.
        g.Anpu.Add(17);
        h.CanAnpu();
        Assert.Equal("17", Join(g.canAnpu));
        h.CheckAnpuafter();
        Assert.Equal("33", Join(g.Ancandachu));
    }

    [Theory]
    [InlineData(Ting, 32, false, "MGANG:32")]                                // 杠后听牌不变
    [InlineData(Ting, 32, true, "AGANG:32")]
    [InlineData("12 12 12 13 14 5 5", 12, false, "HU:12")]                  // 杠了会少听 12: 不能杠
    public void After_liangdao_only_gangs_keeping_the_wait(string hand, byte pai, bool zimo, string ops)
    {
        Hand(hand);
        // CheckLiangGang runs before the offer check, and on a draw the tile is added to the hand
        // first.
        g.Liangdao[0] = true;
        if (zimo)
        {
            h.AddPai(PaiOper.OPER_ZHUA, pai);
            h.CheckLiangGang(true, pai);
            h.CheckOperZimo(pai, false);
        }
        else
        {
            h.CheckLiangGang(false, pai);
            h.CheckOper(Tile(pai, 2), false);
        }
        Assert.Equal(ops, Ops());
    }

    [Fact]
    public void After_liangdao_hidden_triplets_stay_triplets_for_hu()
    {
        Hand("10 11 12 14 15 16 32 32 32 33 36 37 38");
        g.Liangdao[0] = true;
        g.Anpu.Add(32);
        h.CheckOper(Tile(34, 1), false);                                        // 34 要拆开暗铺的 32
        Assert.Equal("", Ops());
        h.CheckOper(Tile(33, 1), false);
        Assert.Equal("HU:33", Ops());
        h.AddPai(PaiOper.OPER_ZHUA, 34);
        h.CheckOperZimo(34, false);
        Assert.Equal("", Ops());
    }

    [Fact]
    public void Reconnect_rebuilds_hand_laizi_pizi_and_pengs()
    {
        // Rebuilds the state from laizi 33, pizi 7, the hand, and the claimed 32 and 21 with PENG
        // and CHI_L. The restored peng of 32 makes a drawn 32 an added gang, which is offered
        // after PIZI:7.
        h.ReConncet(L("33"), L("7"), L("32 10 11 7 13"), L("32 21"),
            new List<PaiOper> { PaiOper.OPER_PENG, PaiOper.OPER_CHI_L });
        h.CheckOperZimo(32, false);
        Assert.Equal("PIZI:7 BGANG:32", Ops());
    }
}
