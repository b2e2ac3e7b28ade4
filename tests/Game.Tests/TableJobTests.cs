// Table jobs (shared/JOBS.md T1-T12) run as a player runs them: typed lines into the example, the server stand-in
// behind it, hands arranged by a wall file written here (zhuang's 14, next seat's 13, previous seat's 13, the flipped
// pizi, then the draws in order).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class TableJobTests
{
    const string Run = "GameRoot/GameRun/", Oper = "UIGame/UIOperHelper/", Main = "UIGame/UIMainOper/";
    const string Tile = Run + "Hands0/Majiang(Clone)";
    static readonly int[] Kinds = { 5, 6, 7, 10, 11, 12, 13, 14, 15, 16, 17, 18, 32, 33, 34, 35, 36, 37, 38, 39, 40 };

    /// <summary>A wall file: my hand (zhuang 0: 14 tiles), the bots' hands filled from what is left, the pizi
    /// (7: laizi 5), then the draws; extra lines (e.g. "bugang 1") go first.</summary>
    static string Wall(int[] mine, int[] draws, int[] bot1 = null, int[] bot2 = null, int pizi = 7, string extra = "")
    {
        List<int> left = Kinds.SelectMany(k => Enumerable.Repeat(k, 4)).ToList();
        foreach (int t in mine.Concat(draws).Concat(bot1 ?? new int[0]).Concat(bot2 ?? new int[0]).Append(pizi)) Assert.True(left.Remove(t), "tile " + t);
        left = left.OrderBy(t => t == 5 ? 0 : 1).ToList();    // laizi stay out of the bots' hands and the wall's tail
        Func<int[], int[]> fill = b => { List<int> h = (b ?? new int[0]).ToList(); while (h.Count < 13) { h.Add(left[left.Count - 1]); left.RemoveAt(left.Count - 1); } return h.ToArray(); };
        int[] b1 = fill(bot1), b2 = fill(bot2);
        string file = Path.GetTempFileName();
        File.WriteAllText(file, extra + "\nzhuang 0\n" + string.Join(" ", mine.Concat(b1).Concat(b2).Append(pizi).Concat(draws).Concat(left)));
        return file;
    }

    static string dealt;    // what was printed from Begin to the laizi shown

    /// <summary>Logs in, enters room 1 and clicks Begin; returns when the deal is done (laizi shown).</summary>
    static Play Table(string wall, params string[] args)
    {
        return Table(new Play(true, wall, args), null);
    }

    static Play Table(Play p, string beforeBegin)
    {
        try
        {
            Login(p);
            p.Do("click UIRoot/Center/roomList/Grid/room1", "开始游戏", "电脑1", "电脑2");
            if (beforeBegin != null) p.Server.Command(beforeBegin);
            dealt = p.Do("click " + Main + "btnBegin", "lbJiabei  label: X 1");
            return p;
        }
        catch (Exception)
        {
            p.Dispose();
            throw;
        }
    }

    static void Login(Play p)
    {
        const string L = "UIRoot/Center/Login/";
        p.Do("", "input: [guest");      // the first start's guest account has filled the fields
        p.Do("type " + L + "InputUName tqa001\ntype " + L + "InputPwd 123456\nclick " + L + "btnLogin", "新手场");
    }

    /// <summary>The last dump in the text (after the last "> show").</summary>
    static string Last(string seen)
    {
        return seen.Substring(seen.LastIndexOf("> show\n", StringComparison.Ordinal) + 1);
    }

    /// <summary>What each tile under an area of the last dump (e.g. "Hands0") shows: "mesh:back0 tex:11" face up,
    /// "mesh:back0" its back.</summary>
    static List<string> Shown(string seen, string area)
    {
        Match m = Regex.Match(Last(seen), "\n    " + area + "\n((?:      .*\n)*)");
        return Regex.Matches(m.Groups[1].Value, "PaiRender  (.*)\n").Cast<Match>().Select(x => x.Groups[1].Value).ToList();
    }

    /// <summary>The face-up tile values under an area of the last dump.</summary>
    static List<int> Tiles(string seen, string area)
    {
        return Shown(seen, area).Select(x => Regex.Match(x, "tex:(\\d+)")).Where(x => x.Success).Select(x => int.Parse(x.Groups[1].Value)).ToList();
    }

    /// <summary>Child index of my hand tiles by value (hidden tiles keep their index, so with fewer than 14 shown each
    /// child is shown on its own).</summary>
    static Dictionary<int, int> Indexes(Play p)
    {
        Dictionary<int, int> at = new Dictionary<int, int>();
        List<int> all = Tiles(p.Do("", "Hands0"), "Hands0");
        if (all.Count == 14)
        {
            for (int i = 13; i >= 0; i--) at[all[i]] = i;
            return at;
        }
        string seen = p.Do(string.Join("\n", Enumerable.Range(0, 14).Select(i => "show " + Tile + "[" + i + "]")), "> show " + Tile + "[13]");
        for (int i = 13; i >= 0; i--)
        {
            int a = seen.IndexOf("> show " + Tile + "[" + i + "]\n", StringComparison.Ordinal);
            int b = seen.IndexOf("> ", a + 3, StringComparison.Ordinal);
            Match m = Regex.Match(seen.Substring(a, (b < 0 ? seen.Length : b) - a), "tex:(\\d+)");
            if (m.Success) at[int.Parse(m.Groups[1].Value)] = i;
        }
        return at;
    }

    static int Index(Play p, int value)
    {
        int i;
        Assert.True(Indexes(p).TryGetValue(value, out i), "no tile " + value + " in my hand");
        return i;
    }

    static void Discard(Play p, int value, params string[] expect)
    {
        p.Do("click " + Tile + "[" + Index(p, value) + "]", expect);
    }

    /// <summary>A dump printed after all earlier input was handled.</summary>
    static string Fresh(Play p)
    {
        p.Do("", "> show");
        return p.Do("", "> show");
    }

    static void Absent(string seen, params string[] texts)
    {
        foreach (string t in texts) Assert.False(Last(seen).Contains(t), t + " still shown\n" + Last(seen));
    }

    // a winning hand as zhuang (pair 39), one far from waiting, one that waits after discarding 6 or 39
    static readonly int[] Won = { 10, 11, 12, 14, 15, 16, 32, 33, 34, 36, 37, 38, 39, 39 };
    static readonly int[] Scattered = { 10, 12, 14, 16, 18, 32, 34, 36, 38, 40, 11, 33, 35, 37 };
    static readonly int[] Waiting = { 10, 11, 12, 14, 15, 16, 32, 32, 32, 36, 37, 38, 6, 39 };

    [Fact]
    public void T1_ReadyDealsOnACleanTableCountdownStandsUpAndBeginSitsAtANewDesk()
    {
        using (Play p = Table(Wall(Won, new int[0])))
        {
            p.Do("click " + Oper + "btnHu", "frmSuanfen");
            p.Do("", "tex:", "Hands1");                            // the others' hands revealed
            p.Do("click UIGame/UISuanfen/frmSuanfen/btnOK", "label: 准备", "label: 换桌", "UIDaojishi", "lbCoin  label: 10540");  // +40 shown
            string seen = p.Do("click " + Main + "btnReady", "lbJiabei  label: X 1", "Hands1");    // the next game on this desk
            Assert.Equal(13, Shown(seen, "Hands1").Count);
            Assert.Empty(Tiles(seen, "Hands1"));                   // backs again
            Assert.Equal(Won.OrderBy(x => x), Tiles(seen, "Hands0").OrderBy(x => x));
            Assert.DoesNotContain("frmSuanfen", Last(seen));
            p.Do("", "btnHu");
            p.Do("click " + Oper + "btnHu", "frmSuanfen");
            p.Do("click UIGame/UISuanfen/frmSuanfen/btnOK", "label: 准备");
            p.Do("", "label: 开始游戏");           // the 10 s ready countdown ran out: stood up
            p.Do("click " + Main + "btnBegin", "电脑3", "电脑4", "正在为您排队配桌", "label: 开始游戏");   // sit down again: a new desk
            p.Do("click " + Main + "btnBegin", "lbJiabei  label: X 1");
        }
    }

    [Fact]
    public void T1_MatchDeskDealsTheNextGameOnACleanTableWhileTheSettlementIsOpen()
    {
        using (Play p = new Play(true, Wall(Won, new int[0])))
        {
            Login(p);
            p.Do("click UIRoot/Center/roomList/Grid/room3", "btnHu");          // a match desk: the game starts on its own
            p.Do("click " + Oper + "btnHu", "frmSuanfen");
            p.Do("", "deskSound saizi");                                        // the next game, the settlement left open
            string seen = p.Do("", "lbJiabei  label: X 1", "btnHu");
            Assert.Equal(new[] { 13, 13 }, new[] { Shown(seen, "Hands1").Count, Shown(seen, "Hands2").Count });
            Assert.Empty(Tiles(seen, "Hands1").Concat(Tiles(seen, "Hands2")));
            Assert.Equal(Won.OrderBy(x => x), Tiles(seen, "Hands0").OrderBy(x => x));
            Assert.DoesNotContain("frmSuanfen", Last(seen));                    // closed by itself, the table kept
            p.Do("click " + Oper + "btnHu", "frmSuanfen");
        }
    }

    [Fact]
    public void T2_DealShowsHandsDiceLaiziAndPlayBegins()
    {
        int[] mine = { 10, 11, 12, 14, 15, 16, 32, 33, 34, 36, 37, 38, 6, 39 };
        using (Play p = Table(Wall(mine, new[] { 40, 40 })))
        {
            Assert.Contains("saizi1  sprite: saizi", dealt);                     // the dice rolled
            string seen = p.Do("", "mjLaizi", "tex:5", "UIDaojishi");  // laizi shown, my turn began (4_10, 4_11 answered)
            Assert.Equal(mine.OrderBy(x => x), Tiles(seen, "Hands0").OrderBy(x => x));
            Assert.Equal(new[] { 13, 13 }, new[] { Shown(seen, "Hands1").Count, Shown(seen, "Hands2").Count });
            Assert.Empty(Tiles(seen, "Hands1").Concat(Tiles(seen, "Hands2")));       // their backs
            Assert.Equal(44, Shown(seen, "Desk0").Count + Shown(seen, "Desk1").Count + Shown(seen, "Desk2").Count);  // the wall: 43 and the pizi
            Assert.Contains("Seat4  tex:zhuang", Last(seen));          // I am zhuang
        }
    }

    [Fact]
    public void T3_ClickDiscardsAndOthersDrawAndDiscard()
    {
        int[] mine = Scattered;
        using (Play p = Table(Wall(mine, new[] { 12, 6, 13 })))
        {
            int i = Index(p, 40);
            p.Do("hover " + Tile + "[" + i + "]", "majiangSound mouseIn");
            p.Do("unhover " + Tile + "[" + i + "]\nclick " + Tile + "[" + i + "]", "majiangSound mouseClick");
            string seen = p.Do("", "Dachu1", "Dachu2", "UIDaojishi", "colorBar0");
            Assert.Equal(new[] { 40 }, Tiles(seen, "Dachu0"));
            Assert.Equal(new[] { 12 }, Tiles(seen, "Dachu1"));
            Assert.Contains(13, Tiles(seen, "Hands0"));
            Assert.Contains("num1  tex:num offset:0.193,0", Last(seen));     // 40 left
            Assert.Contains("num2  tex:num offset:0.588,0", Last(seen));
            seen = p.Do("hover " + Tile + "[" + Index(p, 12) + "]", "tint:");  // my 12 highlights the one discarded
            Assert.Equal(new[] { "mesh:back0 tex:12 tint:00e7dfff" }, Shown(seen, "Dachu1"));
        }
    }

    [Fact]
    public void T4_ClaimsGangWithScoreGuoThenChiChoiceRow()
    {
        int[] mine = { 11, 12, 14, 15, 33, 33, 33, 36, 37, 38, 6, 16, 16, 39 };
        using (Play p = Table(Wall(mine, new[] { 33, 16, 13 })))
        {
            Discard(p, 39, "btnGang", "btnPeng", "btnGuo");
            p.Do("click " + Oper + "btnGang", "lbGangfen0", "effChi");
            Discard(p, 6, "Dachu0");
            p.Do("", "btnPeng");
            p.Do("click " + Oper + "btnGuo", "> click");        // pass on the next seat's 16
            p.Do("", "btnChi");
            p.Do("click " + Oper + "btnChi", "OperSelect");
            string seen = p.Do("wait 9\nclick " + Oper + "OperSelect/mj0", "effChi");      // the choice adds 15 s to the 8 s countdown
            Assert.Contains(13, Tiles(seen, "Cpg0"));
            Assert.DoesNotContain(16, Tiles(seen, "Cpg0"));     // the 16 was passed
        }
    }

    [Fact]
    public void T5_OwnGangsConcealedLaiziPiziThenAdded()
    {
        int[] mine = { 33, 33, 33, 33, 5, 7, 36, 36, 10, 12, 14, 16, 18, 39 };
        using (Play p = Table(Wall(mine, new[] { 36, 6, 6, 36 })))
        {
            for (int k = 0; k < 3; k++)
            {
                p.Do("", "btnGang");
                if (Last(p.Do("click " + Oper + "btnGang", "> click")).Contains("OperSelect")) p.Do("click " + Oper + "OperSelect/mj0", "> click");
            }
            string seen = p.Do("", "Buhua0", "Cpg0");
            Assert.Contains(5, Tiles(seen, "Buhua0"));
            Assert.Contains(7, Tiles(seen, "Buhua0"));
            Assert.Contains(33, Tiles(seen, "Cpg0"));
            Discard(p, 39, "Dachu0");
            p.Do("", "btnPeng");
            p.Do("click " + Oper + "btnPeng", "effChi");
            Discard(p, 10, "tex:10");
            p.Do("", "btnGang");
            seen = p.Do("click " + Oper + "btnGang", "lbGangfen0");
            Assert.Equal(4, Tiles(seen, "Cpg0").Count(t => t == 36));
        }
    }

    [Fact]
    public void T6_LiangWithAnpuDiscardKeepsWaitingAndOthersLiangListsWinningTiles()
    {
        int[] bot1 = { 10, 11, 12, 14, 15, 16, 33, 33, 33, 36, 37, 38, 40 };
        int[] mine = { 10, 11, 12, 14, 15, 16, 32, 32, 32, 36, 37, 38, 40, 39 };
        using (Play p = Table(Wall(mine, new[] { 6, 7, 6 }, bot1)))
        {
            Discard(p, 40, "Dachu0");
            p.Do("", "btnLiang", "tex:6");
            p.Do("click " + Oper + "btnLiang", "btnQueding", "btnQuxiao");
            p.Do("click " + Tile + "[" + Index(p, 32) + "]\nclick " + Oper + "Anpu/btnQueding", "LiangLabel");
            Dictionary<int, int> at = Indexes(p);
            p.Do("click " + Tile + "[" + at[10] + "]", "> click");       // 10 would break the wait: refused
            Assert.DoesNotContain(10, Tiles(Fresh(p), "Dachu0"));
            p.Do("click " + Tile + "[" + at[39] + "]", "btnCanhu0");
            string seen = p.Do("click " + Oper + "btnCanhu0", "Canhu0");
            Assert.Contains(39, Tiles(seen, "Dachu0"));
            p.Server.Command("liang 1");
            p.Do("", "btnCanhu1");
            seen = p.Do("click " + Oper + "btnCanhu1", "Canhu1");
            Assert.Contains("tex:40", Last(seen).Substring(Last(seen).IndexOf("Canhu1")));
        }
        int[] withGang = { 33, 33, 33, 33, 10, 11, 12, 14, 15, 16, 36, 37, 38, 39 };
        using (Play p = Table(Wall(withGang, new[] { 6, 7, 6 })))
        {
            p.Do("", "btnLiang", "btnGang");
            p.Do("click " + Oper + "btnGuo", "> click");        // passing Liang leaves the concealed gang to choose
            string seen = Fresh(p);
            Assert.Contains("btnGang", Last(seen));
            Assert.DoesNotContain("btnLiang", Last(seen));
        }
    }

    [Fact]
    public void T7_HuOnADiscardShowsSettlement()
    {
        using (Play p = Table(Wall(Waiting, new[] { 6 })))
        {
            Discard(p, 39, "Dachu0");
            p.Do("", "btnHu");
            string seen = p.Do("click " + Oper + "btnHu", "frmSuanfen", "label: tqa001", "label: 电脑1", "label: 电脑2");
            Assert.Contains("屁胡", Last(seen));
            Assert.Contains("lbScore  label: +", Last(seen));
            Assert.Contains("lbGang  label: ", Last(seen));
            Assert.Equal(13, Tiles(seen, "Hands1").Count);      // the others' hands and the rest of the wall revealed
            Assert.True(Tiles(seen, "Desk0").Count + Tiles(seen, "Desk1").Count + Tiles(seen, "Desk2").Count > 30);
            p.Do("click UIGame/UISuanfen/frmSuanfen/btnOK", "label: 换桌");
            p.Do("click " + Main + "btnLeave", "电脑3", "电脑4", "label: 开始游戏");      // Leave: stand up and sit at another desk
            seen = p.Do("click " + Main + "btnBegin", "lbJiabei  label: X 1", "Hands0");
            Assert.Empty(Tiles(seen, "Hands1"));
            Assert.Empty(Tiles(seen, "Dachu0"));
        }
    }

    [Fact]
    public void T7_RobbingAnAddedGang()
    {
        int[] mine = { 11, 12, 13, 14, 15, 16, 32, 33, 34, 36, 37, 38, 39, 39 };
        int[] bot1 = { 13, 13, 6, 6, 6, 40, 40, 40, 35, 35, 35, 18, 10 };
        using (Play p = Table(Wall(mine, new[] { 6, 17, 13 }, bot1, null, 7, "bugang 1")))
        {
            Discard(p, 13, "Cpg1");                 // the next seat pengs it
            p.Do("", "tex:17");
            Discard(p, 17, "btnHu");                // it draws the fourth 13 and adds it to its peng: rob it
            string seen = p.Do("click " + Oper + "btnHu", "frmSuanfen");
            Assert.Contains("抢杠", Last(seen));
        }
    }

    [Fact]
    public void T7_DrawGameHasNoWinner()
    {
        using (Play p = Table(Wall(Scattered, new int[0], extra: "left 3")))
        {
            Discard(p, 40, "Dachu0");
            string seen = p.Do("", "frmSuanfen", "huangzhuang");     // the wall ran out
            Assert.DoesNotContain("屁胡", Last(seen));
            Assert.DoesNotContain("lbScore  label: +", Last(seen));
        }
    }

    [Fact]
    public void T7_FalseHuPlaysItsAnimation()
    {
        using (Play p = Table(new Play(true, Wall(Won, new int[0])), "zahu"))
        {
            p.Do("", "btnHu");
            p.Do("click " + Oper + "btnHu", "zhaHuAni  label: 诈胡");
        }
    }

    [Fact]
    public void T8_TwoTimeoutsPlayOnItsOwnUntilUnauto()
    {
        using (Play p = Table(Wall(Scattered, new int[0])))
        {
            p.Do("", "btnUnAuto");                 // two timeouts (8 s, 12 s) discarded for me
            string seen = "";
            for (int k = 0; k < 20 && Tiles(seen, "Dachu0").Count < 3; k++) seen = p.Do("", "Dachu0");
            Assert.True(Tiles(seen, "Dachu0").Count >= 3, "no discard on its own");
            p.Do("click " + Main + "btnUnAuto", "> click");
            Absent(Fresh(p), "btnUnAuto");
        }
    }

    [Fact]
    public void T9_ReconnectRebuildsTheTable()
    {
        int[] mine = { 10, 12, 14, 16, 18, 32, 34, 36, 38, 40, 11, 33, 6, 6 };
        using (Play p = Table(Wall(mine, new[] { 6, 7 }), "--android"))
        {
            Discard(p, 40, "btnPeng");              // the next seat's 6
            p.Do("click " + Oper + "btnPeng", "effChi", "Cpg0");
            for (int k = 0; k < 2; k++)             // Android: log in again after each drop; the same table is rebuilt
            {
                p.Server.Command("drop");
                p.Do("", "HallMsgBox");
                string seen = p.Do("click UIRoot/HallMsgBox/btnOK", "Cpg0", "mjLaizi", "UIDaojishi");
                Assert.Equal(new[] { 40 }, Tiles(seen, "Dachu0"));
                Assert.Equal(new[] { 6, 6, 6 }, Tiles(seen, "Cpg0"));
                Assert.Equal(new[] { 10, 11, 12, 14, 16, 18, 32, 33, 34, 36, 38 }, Tiles(seen, "Hands0").OrderBy(x => x));
            }
            Discard(p, 38, "Dachu0");              // the game goes on
            Assert.Equal(new[] { 40, 38 }, Tiles(p.Do("", "Dachu1"), "Dachu0"));
        }
        int[] robber = { 13, 10, 10, 11, 12, 14, 15, 16, 32, 33, 34, 39, 39, 36 };
        int[] bot1 = { 13, 13, 6, 6, 6, 40, 40, 40, 35, 35, 35, 18, 10 };
        using (Play p = Table(Wall(robber, new[] { 13 }, bot1, null, 7, "bugang 1"), "--android"))
        {
            Discard(p, 13, "Cpg1");                 // the next seat pengs it and discards 10: my peng leaves it no discards
            p.Do("", "btnPeng");
            p.Do("click " + Oper + "btnPeng", "effChi", "Cpg0");
            Discard(p, 36, "btnHu");                // it adds its fourth 13: a drop while I may rob it
            p.Server.Command("drop");
            p.Do("", "HallMsgBox");
            string seen = p.Do("click UIRoot/HallMsgBox/btnOK", "Cpg0", "mjLaizi");
            Assert.Equal(new[] { 36 }, Tiles(seen, "Dachu0"));
            Assert.Equal(new[] { 10, 10, 10 }, Tiles(seen, "Cpg0"));
            p.Do("wait 1", "> wait 1");
            Assert.NotEmpty(Tiles(Fresh(p), "Dachu1"));     // the rebuild passed on the gang: the next seat draws and discards
        }
    }

    [Fact]
    public void T10_MusicEffectsAndVoiceLines()
    {
        using (Play p = new Play(true, Wall(Won, new int[0])))
        {
            p.Do("", "backSound back1");
            Table(p, null);
            Assert.Contains("deskSound saizi", dealt);
            p.Do("", "btnHu");
            string seen = p.Do("click " + Oper + "btnHu", "frmSuanfen", "uiSound hupai");
            Assert.Matches("soundOperMan 1_\\d_0_\\D+_\\d", seen);       // the hu voice line
        }
    }

    [Fact]
    public void T11_ChatShowsInTheSeatsBubbleWithSoundFor10Seconds()
    {
        using (Play p = Table(Wall(Won, new int[0])))
        {
            p.Server.Command("chat 1 hello");
            p.Do("", "labelTip  label: hello", "chatSound 2_0");
            System.Threading.Thread.Sleep(10000);
            Absent(Fresh(p), "hello");
        }
    }

    [Fact]
    public void T12_TouchRaisesAndReleaseDiscardsOnPad()
    {
        int[] mine = Scattered;
        using (Play p = Table(Wall(mine, new[] { 6, 6 }), "--pad"))
        {
            string seen = p.Do("touch " + Tile + "[" + Index(p, 40) + "]", "Dachu0");
            Assert.Equal(new[] { 40 }, Tiles(seen, "Dachu0"));
        }
    }
}
