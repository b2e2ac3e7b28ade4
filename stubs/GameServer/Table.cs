// Stand-in for the game's server: one desk (the client at site 0, two bots that are always ready and only draw and
// discard) and the table game. Bodies of cmd 4 are exactly what src/GameMsg.cs reads and writes. Not a rules engine:
// the client decides which operations it offers, this desk accepts what the client sends.
// Wall file words besides the tiles: "zhuang S"; "bugang S" (bot S pengs my discard when it holds a pair of it and adds
// the fourth when it draws it, so the client may rob that gang); "left N" (only N draws after the deal: a quick draw game).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace GameServer
{
    /// <summary>
    /// Seat holds one player's hand, melds, shown tiles, coins and ready state, and Table runs a
    /// three-seat game with the client at index 0 and bots at 1 and 2. GameMsg sorts the client's
    /// cmd 4 requests: once all three seats are ready, StartGame builds the wall and deals, the
    /// client's 4_10 and 4_11 then step through Flip to BeginPlay, and Oper handles 4_21 moves
    /// through Discard, Claim, OwnGang and End. Bot moves run through Later, which waits, takes
    /// host.Sync and drops the callback once gen has changed; StartGame, Remove and End each raise
    /// gen, so moves queued for an earlier game never run. End pays a hu at twice the base, from
    /// the discarder or from every other seat on a self-draw, pays each recorded gang, sends 4_49
    /// and 4_50 and adds the totals to the coins. Every message goes to the client's connection
    /// alone, and Send drops it when there is none.
    /// </summary>
    public class Seat
    {
        public Account Acc;                 // null for a bot
        public string Nick;
        public int Uid, SoundId;
        public long Coin = 10000;
        public byte State, Drawn, LiangAn;
        public List<byte> Hand = new List<byte>();
        public List<byte> AGang = new List<byte>();
        public List<byte> Liang;            // tiles shown by liangdao (4_13)
        public List<byte> Peng = new List<byte>();
    }

    public class Table
    {
        const byte GUO = 1, CHUPAI = 3, CHI_L = 4, CHI_M = 5, CHI_R = 6, PENG = 7, MGANG = 8, BGANG = 9, AGANG = 10,
            PIZI = 11, LAIZIG = 12, BUHUA = 13, HU = 16, HAIDILAO = 18, ZHUA = 21, HIDDEN = 43, H = 0;   // H: client's site
        enum Phase { Idle, Deal, Flip, Play, Over }

        readonly ServerHost host;
        public readonly RoomDef Room;
        readonly int id;
        readonly Seat[] seats = new Seat[3];
        Phase phase;
        int zhuang, turn, lastFrom = -1, gen, bugang = -1;     // bugang: the bot seat that pengs and adds a gang (wall file)
        byte lastTile, pizi, laizi;
        byte[] dice = new byte[4];
        bool waitClaim, haidi, gangDraw, robbing;
        List<byte> wall = new List<byte>();
        readonly List<byte[]> recs = new List<byte[]>();    // table history for 4_60: oper, site, tile, 0
        readonly List<int[]> gangs = new List<int[]>();     // site, kind (1 ming, 2 an, 3 bu), from

        public bool Playing { get { return phase == Phase.Deal || phase == Phase.Flip || phase == Phase.Play; } }

        public Table(ServerHost host, RoomDef room)
        {
            this.host = host;
            Room = room;
            id = host.NextDeskId++;
        }

        public void Seat(Account a)
        {
            seats[H] = new Seat { Acc = a, Nick = a.Nick, Uid = a.Uid, SoundId = a.SoundId, Coin = a.Coin, State = 1 };
            for (int i = 1; i < 3; i++)
            {
                seats[i] = new Seat { Nick = "电脑" + (id * 2 + i - 2), Uid = 900000 + id * 10 + i, SoundId = i % 2, State = 20 };
            }
            a.Desk = this;
            Send(DeskEvent(1));
            for (int i = 0; i < 3; i++) Send(PlayerMsg(1, i));
            Send(DeskEvent(Room.DeskType == 2 ? 3 : 2));
        }

        public void Remove(Account a)
        {
            gen++;
            phase = Phase.Idle;
            seats[H].Acc = null;
            a.Desk = null;
        }

        void Send(MessageDate m)
        {
            if (seats[H].Acc != null && seats[H].Acc.Conn != null) seats[H].Acc.Conn.Send(m);
        }

        void Later(int ms, Action act)
        {
            int g = gen;
            Task.Delay(ms).ContinueWith(t =>
            {
                lock (host.Sync)
                {
                    if (g != gen) return;
                    try { act(); } catch (Exception e) { host.Print("table error: " + e.Message); }
                }
            });
        }

        MessageDate DeskEvent(int type)
        {
            MessageDate m = ServerHost.Msg(3, 2);
            m.WriteDate(type);
            m.WriteDate(Room.DeskType);
            m.WriteDate(0);
            m.WriteDate(0);
            m.WriteDate((byte)H);
            m.WriteDate(string.Empty);
            return m;
        }

        MessageDate PlayerMsg(int type, int site)
        {
            Seat s = seats[site];
            MessageDate m = ServerHost.Msg(3, 3);
            m.WriteDate(type);
            m.WriteDate((byte)site);
            m.WriteDate(s.Uid);
            m.WriteDate(s.Nick);
            m.WriteDate(s.Coin);
            m.WriteDate(s.SoundId);
            m.WriteDate(s.State);
            return m;
        }

        static MessageDate Pack(byte scmd, params object[] v)
        {
            MessageDate m = ServerHost.Msg(4, scmd);
            foreach (object o in v)
            {
                if (o is byte b) m.WriteDate(b);
                else if (o is int i) m.WriteDate(i);
                else if (o is long l) m.WriteDate(l);
                else if (o is IEnumerable<byte> e) foreach (byte x in e) m.WriteDate(x);
            }
            return m;
        }

        static void WriteGrouped(MessageDate m, List<byte> hand)
        {
            foreach (IGrouping<byte, byte> g in hand.OrderBy(x => x).GroupBy(x => x))
            {
                m.WriteDate(g.Key);
                m.WriteDate((byte)g.Count());
            }
        }

        // 3_1, 4_1: sit down, stand up (a sit-down after standing up changes the desk), ready ****************
        public void PlayerEvent(Account a, byte evt)
        {
            if (Playing) return;
            Seat s = seats[H];
            if (evt == 2)
            {
                s.State = 0;
                Send(PlayerMsg(3, H));
            }
            else if (evt == 1 && s.State == 0)
            {
                Send(PlayerMsg(2, 1));
                Send(PlayerMsg(2, 2));
                Remove(a);
                new Table(host, Room).Seat(a);
            }
            else if (evt == 1)
            {
                Send(DeskEvent(2));
            }
        }

        public void BotChat(int site, string text)
        {
            MessageDate m = ServerHost.Msg(2, 50);
            m.WriteDate((byte)site);
            m.WriteDate(seats[site % 3].Uid);
            m.WriteDate(text);
            Send(m);
        }

        public void BotLiang(int site)
        {
            Seat s = seats[site % 3];
            if (s.Acc != null || phase != Phase.Play) return;
            s.Liang = s.Hand.OrderBy(x => x).ToList();
            if (s.Liang.Count % 3 == 2) s.Liang.Remove(s.Drawn);
            Send(Pack(13, (byte)1, (byte)(site % 3), (byte)s.Liang.Count, s.Liang, (byte)0));
        }

        public void GameMsg(Account a, MessageDate m)
        {
            Seat s = seats[H];
            switch (m.MessageSCmd)
            {
                case 1:
                    if (Playing) return;
                    s.State = m.ReadByte() == 20 ? (byte)20 : (byte)1;
                    Send(Pack(1, (byte)H, s.State));
                    if (seats.All(x => x.State == 20)) StartGame();
                    break;
                case 10:
                    if (phase == Phase.Deal) Flip();
                    break;
                case 11:
                    if (phase == Phase.Flip) BeginPlay();
                    break;
                case 13:
                {
                    m.ReadByte();
                    m.ReadByte();
                    byte n = m.ReadByte();
                    s.Liang = new List<byte>();
                    for (int i = 0; i < n; i++) s.Liang.Add(m.ReadByte());
                    s.LiangAn = m.ReadByte();
                    Send(Pack(13, (byte)1, (byte)H, n, s.Liang, s.LiangAn));
                    break;
                }
                case 21:
                {
                    m.ReadByte();
                    byte oper = m.ReadByte();
                    byte pai = m.ReadByte();
                    if (phase == Phase.Play) Oper(oper, pai);
                    break;
                }
                case 22:
                {
                    byte hupai = waitClaim ? lastTile : s.Drawn;
                    long type = host.ZahuNext ? 0 : HuBits(H, !waitClaim, hupai);
                    host.ZahuNext = false;
                    Send(Pack(22, (byte)H, hupai, 0L, type, 0L));
                    break;
                }
                case 100:
                    Send(Pack(100, (byte)2));
                    break;
            }
        }

        // the game ***********************************************************************************************
        void BuildWall()
        {
            List<byte> all = new List<byte>();
            foreach (int v in Enumerable.Range(5, 3).Concat(Enumerable.Range(10, 9)).Concat(Enumerable.Range(32, 9)))
            {
                for (int k = 0; k < 4; k++) all.Add((byte)v);
            }
            for (int i = all.Count - 1; i > 0; i--)
            {
                int j = host.Rng.Next(i + 1);
                byte t = all[i]; all[i] = all[j]; all[j] = t;
            }
            zhuang = host.Rng.Next(3);
            bugang = -1;
            int left = 84;
            List<byte> head = new List<byte>();
            if (host.WallFile != null)
            {
                zhuang = 0;
                string[] w = File.ReadAllLines(host.WallFile).Select(l => l.Split('#')[0]).SelectMany(
                    l => l.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries)).ToArray();
                for (int i = 0; i < w.Length; i++)
                {
                    if (w[i] == "zhuang" && i + 1 < w.Length) zhuang = int.Parse(w[++i]) % 3;
                    else if (w[i] == "bugang" && i + 1 < w.Length) bugang = int.Parse(w[++i]) % 3;
                    else if (w[i] == "left" && i + 1 < w.Length) left = int.Parse(w[++i]);
                    else if (all.Remove(byte.Parse(w[i]))) head.Add(byte.Parse(w[i]));
                    else host.Print("wall: no tile " + w[i] + " left, skipped");
                }
            }
            wall = head.Concat(all).Take(41 + left).ToList();
        }

        byte Take(bool tail)
        {
            int i = tail ? wall.Count - 1 : 0;
            byte t = wall[i];
            wall.RemoveAt(i);
            return t;
        }

        void StartGame()
        {
            gen++;
            phase = Phase.Deal;
            BuildWall();
            foreach (Seat s in seats)
            {
                s.Hand.Clear();
                s.AGang.Clear();
                s.Peng.Clear();
                s.Liang = null;
                s.State = 18;
            }
            for (int k = 0; k < 3; k++)
            {
                Seat s = seats[(zhuang + k) % 3];
                for (int i = k == 0 ? 14 : 13; i > 0; i--) s.Hand.Add(Take(false));
            }
            seats[zhuang].Drawn = seats[zhuang].Hand[13];
            pizi = Take(false);
            laizi = (byte)(pizi == 7 ? 5 : pizi == 18 ? 10 : pizi == 40 ? 32 : pizi + 1);
            dice = new byte[] { (byte)host.Rng.Next(1, 7), (byte)host.Rng.Next(1, 7), 0, 0 };
            recs.Clear();
            gangs.Clear();
            lastFrom = -1;
            waitClaim = haidi = gangDraw = robbing = false;
            host.Print("game: desk " + id + " zhuang " + zhuang + " pizi " + pizi + " laizi " + laizi + " hand " + string.Join(",", seats[H].Hand));
            Send(DeskEvent(4));
            MessageDate st = ServerHost.Msg(3, 4);
            st.WriteDate(1);
            Send(st);
            Send(Pack(1, (byte)H, (byte)18));
            for (int i = 0; i < 3; i++)
            {
                int site = (H + i) % 3;
                List<byte> tiles = site == H ? seats[H].Hand : new List<byte>();
                Send(Pack(10, (byte)site, (byte)zhuang, dice, (byte)seats[site].Hand.Count, (byte)tiles.Count, tiles));
            }
        }

        void Flip()
        {
            phase = Phase.Flip;
            Send(Pack(11, (byte)id, pizi, (byte)1, laizi, (byte)2, laizi, pizi));
        }

        void BeginPlay()
        {
            phase = Phase.Play;
            Send(Pack(12, 1, 0, Room.Base, 0));
            turn = zhuang;
            Send(Pack(20, (byte)zhuang, (int)ZHUA, (byte)0, wall.Count));
            if (seats[zhuang].Acc == null) Later(host.BotDelayMs, () => BotDiscard(zhuang));
        }

        void Draw(int site, bool tail, byte oper)
        {
            if (wall.Count == 0)
            {
                End(-1, -1, 0);
                return;
            }
            byte t = Take(tail);
            if (wall.Count == 0 && !tail) oper = HAIDILAO;
            Seat s = seats[site];
            s.Hand.Add(t);
            s.Drawn = t;
            turn = site;
            waitClaim = false;
            haidi = oper == HAIDILAO;
            gangDraw = tail;
            Send(Pack(20, (byte)site, (int)oper, site == H ? t : HIDDEN, wall.Count));
            if (s.Acc != null) return;
            if (s.Peng.Contains(t))
            {
                Later(host.BotDelayMs, () =>
                {
                    s.Hand.Remove(t);
                    recs.Add(new byte[] { BGANG, (byte)site, t, 0 });
                    gangs.Add(new[] { site, 3, site });
                    Send(Pack(21, (byte)site, BGANG, t, (byte)0));
                    waitClaim = robbing = true;     // the client robs it (hu) or passes
                    lastTile = t;
                    lastFrom = site;
                });
            }
            else if (haidi) Later(host.BotDelayMs, () => End(-1, -1, 0));
            else Later(host.BotDelayMs, () => BotDiscard(site));
        }

        void BotDiscard(int site)
        {
            Seat s = seats[site];
            byte t = s.Hand.Contains(s.Drawn) ? s.Drawn : s.Hand[s.Hand.Count - 1];
            s.Hand.Remove(t);
            Discard(site, t);
        }

        void Discard(int site, byte t)
        {
            recs.Add(new byte[] { CHUPAI, (byte)site, t, 0 });
            lastTile = t;
            lastFrom = site;
            Send(Pack(21, (byte)site, CHUPAI, t, (byte)0));
            if (site == H && bugang > 0 && seats[bugang].Hand.Count(x => x == t) >= 2)
            {
                Seat b = seats[bugang];
                b.Hand.Remove(t);
                b.Hand.Remove(t);
                b.Peng.Add(t);
                recs.RemoveAt(recs.Count - 1);
                recs.Add(new byte[] { PENG, H, t, 0 });
                recs.Add(new byte[] { PENG, (byte)bugang, t, 0 });
                recs.Add(new byte[] { PENG, (byte)bugang, t, 0 });
                turn = bugang;
                Send(Pack(21, (byte)bugang, PENG, t, (byte)0));
                int site2 = bugang;
                Later(host.BotDelayMs, () => BotDiscard(site2));
            }
            else if (site == H) Later(Math.Max(host.BotDelayMs, 200), () => Draw((site + 1) % 3, false, ZHUA));
            else waitClaim = true;      // the client answers every discard: guo or a claim
        }

        void Oper(byte oper, byte pai)
        {
            Seat s = seats[H];
            bool myTurn = turn == H && !waitClaim;
            switch (oper)
            {
                case GUO:
                    if (robbing)
                    {
                        waitClaim = robbing = false;
                        Later(host.BotDelayMs, () => Draw(lastFrom, true, BGANG));
                    }
                    else if (waitClaim)
                    {
                        waitClaim = false;
                        Later(host.BotDelayMs, () => Draw((lastFrom + 1) % 3, false, ZHUA));
                    }
                    else if (myTurn && haidi)
                    {
                        End(-1, -1, 0);
                    }
                    return;
                case CHUPAI:
                    if (!myTurn || haidi || !s.Hand.Remove(pai)) break;
                    Discard(H, pai);
                    return;
                case CHI_L:
                case CHI_M:
                case CHI_R:
                case PENG:
                case MGANG:
                    if (!waitClaim) break;
                    Claim(oper, pai);
                    return;
                case AGANG:
                case BGANG:
                case PIZI:
                case LAIZIG:
                    if (!myTurn) break;
                    OwnGang(oper, pai);
                    return;
                case HU:
                    if (!waitClaim && !myTurn) break;
                    Send(Pack(21, (byte)H, HU, pai, (byte)0));
                    End(H, waitClaim ? lastFrom : -1, waitClaim ? lastTile : s.Drawn);
                    return;
                default:
                    Send(Pack(21, (byte)H, oper, pai, (byte)0));
                    return;
            }
            host.Print("ignored 4_21 oper " + oper + " tile " + pai + " (turn " + turn + ", waitClaim " + waitClaim + ")");
        }

        void Claim(byte oper, byte pai)
        {
            Seat s = seats[H];
            byte d = lastTile;
            int from = lastFrom;
            int ri = recs.FindLastIndex(r => r[0] == CHUPAI && r[1] == from && r[2] == d);
            if (ri >= 0) recs.RemoveAt(ri);
            List<byte> used = new List<byte>();
            if (oper == PENG || oper == MGANG) used.AddRange(Enumerable.Repeat(d, oper == PENG ? 2 : 3));
            else
            {
                used.AddRange(new[] { pai, (byte)(pai + 1), (byte)(pai + 2) });
                used.Remove(d);
                if (used.Count == 3) used.RemoveAt(2);
            }
            recs.Add(new byte[] { oper, (byte)from, d, 0 });
            foreach (byte u in used)
            {
                s.Hand.Remove(u);
                recs.Add(new byte[] { oper, H, u, 0 });
            }
            waitClaim = false;
            turn = H;
            haidi = false;
            s.Drawn = 0;
            if (oper == MGANG) gangs.Add(new[] { H, 1, from });
            Send(Pack(21, (byte)H, oper, pai, (byte)(oper == MGANG ? from : 0)));
            if (oper == MGANG) Draw(H, true, MGANG);
        }

        void OwnGang(byte oper, byte pai)
        {
            Seat s = seats[H];
            int n = oper == AGANG ? 4 : 1;
            for (int i = 0; i < n; i++)
            {
                s.Hand.Remove(pai);
                recs.Add(new byte[] { oper, H, pai, 0 });
            }
            if (oper == AGANG)
            {
                s.AGang.Add(pai);
                gangs.Add(new[] { H, 2, H });
            }
            else if (oper == BGANG)
            {
                int i = recs.FindIndex(r => r[0] == PENG && r[2] == pai);
                if (i >= 0 && i + 2 < recs.Count) recs.RemoveRange(i, 3);
                gangs.Add(new[] { H, 3, H });
            }
            Send(Pack(21, (byte)H, oper, pai, (byte)0));
            Draw(H, true, oper == PIZI || oper == LAIZIG ? BUHUA : oper);
        }

        // hu type bits as RetSuanfen reads them: 5 海底捞, 6 杠上开花, 7 屁胡, 8 七对, 20 亮倒 (zimo/dianpao go in req3)
        long HuBits(int site, bool zimo, byte tile)
        {
            Seat s = seats[site];
            List<byte> h = new List<byte>(s.Hand);
            if (!zimo) h.Add(tile);
            bool qidui = h.Count == 14 && h.GroupBy(x => x).All(g => g.Count() % 2 == 0);
            long b = 1L << (qidui ? 8 : 7);
            if (zimo && gangDraw) b |= 1L << 6;
            if (haidi) b |= 1L << 5;
            if (s.Liang != null) b |= 1L << 20;
            if (robbing) b |= 1L << 21;
            return b;
        }

        void End(int winner, int from, byte tile)
        {
            long bits = winner >= 0 ? HuBits(winner, from < 0, tile) : 0;
            if (robbing) gangs.RemoveAt(gangs.Count - 1);      // a robbed gang scores nothing
            gen++;
            phase = Phase.Over;
            int bs = Room.Base;
            long[] score = new long[3], gf = new long[3];
            for (int i = 0; i < 3 && winner >= 0; i++)
            {
                if (i == winner) continue;
                if (from < 0 || from == i)
                {
                    score[i] -= 2 * bs;
                    score[winner] += 2 * bs;
                }
            }
            foreach (int[] g in gangs)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (i == g[0] || (g[1] == 1 && i != g[2])) continue;
                    long v = g[1] == 3 ? bs : 2 * bs;
                    gf[i] -= v;
                    gf[g[0]] += v;
                }
            }
            MessageDate m = ServerHost.Msg(4, 49);
            m.WriteDate((byte)3);
            for (int i = 0; i < 3; i++)
            {
                m.WriteDate((byte)i);
                m.WriteDate((byte)seats[i].Hand.Count);
                WriteGrouped(m, seats[i].Hand);
            }
            List<byte> rest = wall.Take(255).ToList();
            m.WriteDate((byte)rest.Count);
            foreach (byte t in rest) m.WriteDate(t);
            m.WriteDate((byte)3);
            for (int i = 0; i < 3; i++)
            {
                List<byte> shown = seats[i].Liang ?? new List<byte>();
                m.WriteDate((byte)i);
                m.WriteDate((byte)seats[i].AGang.Count);
                foreach (byte t in seats[i].AGang) m.WriteDate(t);
                m.WriteDate((byte)shown.Count);
                foreach (byte t in shown) m.WriteDate(t);
                m.WriteDate(i == winner ? tile : (byte)0);
            }
            Send(m);
            m = Pack(50, (byte)(winner >= 0 ? 1 : 0), (byte)0, bs, 1, 0, 0, 0, (byte)(winner >= 0 ? 1 : 0), (byte)0, (byte)0, (byte)3);
            for (int i = 0; i < 3; i++)
            {
                long hb = i == winner ? bits : 0;
                m.WriteDate((byte)i);
                m.WriteDate((byte)(i == zhuang ? 1 : 0));
                m.WriteDate(hb);
                m.WriteDate(hb);
                m.WriteDate(i == winner && from >= 0 ? 1L : 0L);
                m.WriteDate((byte)(seats[i].Liang != null ? 1 : 0));
                m.WriteDate(score[i]);
                m.WriteDate(gf[i]);
                m.WriteDate((byte)0);
                m.WriteDate((byte)(i == winner && from >= 0 ? from : 255));
                m.WriteDate((byte)0);
                List<int[]> mine = gangs.Where(g => g[0] == i).ToList();
                m.WriteDate((byte)mine.Count);
                foreach (int[] g in mine)
                {
                    m.WriteDate((byte)g[1]);
                    m.WriteDate((byte)i);
                    m.WriteDate((byte)0);
                    m.WriteDate((byte)(g[1] == 1 ? g[2] : 0));
                }
                m.WriteDate((byte)0);
                seats[i].Coin += score[i] + gf[i];
                seats[i].State = (byte)(i == H ? 1 : 20);
            }
            Send(m);
            if (seats[H].Acc != null) seats[H].Acc.Coin = seats[H].Coin;
            Send(Pack(1, (byte)H, (byte)1));
            for (int i = 0; i < 3; i++) Send(PlayerMsg(1, i));     // the seats' new coins
            if (Room.DeskType == 2) Later(15000, () => Send(DeskEvent(1)));     // a match goes on: the client readies itself
            zhuang = winner >= 0 ? winner : (zhuang + 1) % 3;
            host.Print("game over: winner " + winner + " from " + from + " tile " + tile + " bits " + bits);
        }

        // a seated account logs in again mid-game ******************************************************************
        public void Reconnect(Account a)
        {
            Seat s = seats[H];
            Send(ServerHost.RoomAnswer(1, 1, Room.Index, string.Empty));
            Send(DeskEvent(4));
            for (int i = 0; i < 3; i++) Send(PlayerMsg(1, i));
            byte waitfor = (byte)(phase != Phase.Play ? 0 : (waitClaim || (haidi && turn == H)) && recs.Count > 0 ? 2 : turn == H ? 1 : 0);
            MessageDate m = Pack(60, (byte)0, Room.Base, 0, 0, (byte)seats[0].Hand.Count, (byte)seats[1].Hand.Count, (byte)seats[2].Hand.Count);
            WriteGrouped(m, s.Hand);
            foreach (byte d in dice) m.WriteDate(d);
            m.WriteDate(pizi);
            m.WriteDate((byte)1);
            m.WriteDate(laizi);
            m.WriteDate((byte)2);
            m.WriteDate(laizi);
            m.WriteDate(pizi);
            m.WriteDate((byte)recs.Count);
            foreach (byte[] r in recs) m.WriteDate(r);
            m.WriteDate(waitfor);
            m.WriteDate((byte)Math.Min(wall.Count, 255));
            m.WriteDate((byte)zhuang);
            m.WriteDate(1);
            m.WriteDate(turn == H ? s.Drawn : (byte)0);
            Send(m);
            for (int i = 0; i < 3; i++)
            {
                if (seats[i].Liang != null) Send(Pack(13, (byte)1, (byte)i, (byte)seats[i].Liang.Count, seats[i].Liang, seats[i].LiangAn));
            }
            Send(Pack(100, (byte)1));      // the settlement window sends 4_100 when closed; the answer 2 resets the table
            if (phase == Phase.Deal || phase == Phase.Flip) BeginPlay();
        }
    }
}
