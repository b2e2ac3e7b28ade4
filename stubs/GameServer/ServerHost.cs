// Stand-in for the game's server: TCP game protocol (cmd 1-3 here, cmd 4 in Table.cs), accounts in memory,
// the lobby (rooms, matches, notices) and the operator console. Loopback only; not the real server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
    public class Account
    {
        public string Id, Pwd, Nick;        // Pwd: MessageDate.JalrevexPwdMd5 of the password
        public int Uid, SoundId, PrizeDay = -1;
        public long Coin = 10000;
        public bool MatchSigned;
        public Session Conn;
        public Table Desk;
    }

    public class Session
    {
        public TcpClient Tcp;
        public Stream S;
        public Account Acc;
        public bool Closed;

        public void Send(MessageDate m)
        {
            if (Closed) return;
            try
            {
                byte[] b = m.ToBytes();
                S.Write(b, 0, b.Length);
            }
            catch (Exception)
            {
                Close();
            }
        }

        public void Close()
        {
            Closed = true;
            try { Tcp.Close(); } catch (Exception) { }
        }
    }

    public class RoomDef
    {
        public int Index, Base;
        public string Name;
        public byte DeskType;
        public long Min, Max;
    }

    public class ServerHost
    {
        public readonly object Sync = new object();
        public TextWriter Log = Console.Out;
        public int BotDelayMs = 300;
        public int TcpPort, HttpPort;
        public string CertFile;
        internal Random Rng;
        internal string WallFile;
        internal bool ZahuNext;
        internal int NextDeskId = 1;
        internal readonly List<RoomDef> Rooms = new List<RoomDef> {
            new RoomDef { Index = 1, Name = "新手场", DeskType = 0, Min = 1000, Max = 100000, Base = 10 },
            new RoomDef { Index = 2, Name = "高手场", DeskType = 0, Min = 5000, Max = 10000000, Base = 50 },
            new RoomDef { Index = 3, Name = "比赛场", DeskType = 2, Min = 0, Max = 10000000, Base = 10 } };
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        readonly List<Session> sessions = new List<Session>();
        TcpListener listener;
        Portal portal;
        int nextUid = 10001, guestNo = 1000;
        bool matchOn;
        int matchBegin, matchEnd;

        public (int tcp, int http) Start(int tcpPort, int httpPort, int seed, string wallFile)
        {
            Rng = new Random(seed);
            WallFile = wallFile;
            listener = new TcpListener(IPAddress.Loopback, tcpPort);
            listener.Start();
            TcpPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            portal = new Portal(this);
            HttpPort = portal.Start(httpPort);
            CertFile = portal.CertFile;
            new Thread(AcceptLoop) { IsBackground = true, Name = "accept" }.Start();
            return (TcpPort, HttpPort);
        }

        public void WaitForShutdown()
        {
            portal.WaitForShutdown();
        }

        public void Stop()
        {
            try { listener.Stop(); } catch (Exception) { }
            portal.Stop();
            lock (Sync)
            {
                foreach (Session s in sessions.ToList()) s.Close();
            }
        }

        internal void Print(string line)
        {
            lock (Log) Log.WriteLine(line);
        }

        internal static int Now()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        internal static MessageDate Msg(byte cmd, byte scmd)
        {
            MessageDate m = new MessageDate();
            m.MessageCmd = cmd;
            m.MessageSCmd = scmd;
            return m;
        }

        void AcceptLoop()
        {
            while (true)
            {
                TcpClient c;
                try { c = listener.AcceptTcpClient(); } catch (Exception) { return; }
                c.NoDelay = true;
                Session s = new Session { Tcp = c, S = c.GetStream() };
                lock (Sync) sessions.Add(s);
                new Thread(() => ReadLoop(s)) { IsBackground = true, Name = "client" }.Start();
            }
        }

        void ReadLoop(Session s)
        {
            try
            {
                MessageDate m;
                while ((m = MessageDate.ReadFrame(s.S)) != null)
                {
                    lock (Sync)
                    {
                        Print("<- " + (s.Acc != null ? s.Acc.Id : "?") + " " + m.MessageCmd + "_" + m.MessageSCmd);
                        try { Dispatch(s, m); }
                        catch (Exception e) { Print("error in " + m.MessageCmd + "_" + m.MessageSCmd + ": " + e.Message); }
                    }
                }
            }
            catch (Exception) { }
            lock (Sync)
            {
                s.Close();
                sessions.Remove(s);
                Account a = s.Acc;
                if (a != null && a.Conn == s)
                {
                    a.Conn = null;
                    if (a.Desk != null && !a.Desk.Playing) a.Desk.Remove(a);
                    Print("-- " + a.Id + " disconnected");
                }
            }
        }

        void Dispatch(Session s, MessageDate m)
        {
            if (m.MessageCmd == 1 && m.MessageSCmd == 1)
            {
                Login(s, m.ReadString(), m.ReadString(), m.ReadString(), m.ReadInt32(), m.ReadByte());
                return;
            }
            Account a = s.Acc;
            if (a == null || a.Conn != s) return;
            switch (m.MessageCmd * 100 + m.MessageSCmd)
            {
                case 211:
                {
                    byte evt = m.ReadByte();
                    int room = m.ReadInt32();
                    if (evt == 1) EnterRoom(a, room);
                    else if (evt == 2) LeaveRoom(a);
                    break;
                }
                case 221:
                case 222:
                    MatchQuery(a, m.MessageSCmd == 21);
                    break;
                case 301:
                {
                    byte evt = m.ReadByte();
                    if (a.Desk != null) a.Desk.PlayerEvent(a, evt);
                    break;
                }
                default:
                    if (m.MessageCmd == 4 && a.Desk != null) a.Desk.GameMsg(a, m);
                    break;
            }
        }

        // 1_1 ******************************************************************
        void Login(Session s, string id, string pwd, string extra, int sp, byte kick)
        {
            string hash = pwd.Length == 32 ? pwd.ToLowerInvariant() : MessageDate.JalrevexPwdMd5(pwd);
            Account a;
            if (!accounts.TryGetValue(id, out a))
            {
                a = new Account { Id = id, Nick = id, Pwd = hash, Uid = nextUid++ };
                a.SoundId = a.Uid % 2;
                accounts[id] = a;
            }
            else if (a.Pwd != hash)
            {
                s.Send(LoginAnswer(5, "密码错误", null));
                return;
            }
            if (a.Conn != null && a.Conn != s && !a.Conn.Closed)
            {
                if (kick == 0)
                {
                    s.Send(LoginAnswer(3, "帐号已在别处登录", null));
                    return;
                }
                a.Conn.Send(Msg(2, 2));
                a.Conn.Acc = null;
                a.Conn.Close();
            }
            if (s.Acc != null && s.Acc != a && s.Acc.Conn == s) s.Acc.Conn = null;
            a.Conn = s;
            s.Acc = a;
            bool back = a.Desk != null && a.Desk.Playing;
            if (a.Desk != null && !back) a.Desk.Remove(a);
            s.Send(LoginAnswer(1, string.Empty, a));
            if (back) s.Send(Msg(2, 20));
            int day = Now() / 86400;
            if (a.PrizeDay != day) SendPrize(a, day);
            s.Send(RoomList());
            if (matchOn) s.Send(MatchInfo(2, 40, a, 0, null));
            if (back) a.Desk.Reconnect(a);
        }

        MessageDate LoginAnswer(int ret, string desc, Account a)
        {
            MessageDate m = Msg(1, 1);
            m.WriteDate(ret);
            m.WriteDate(desc);
            if (a != null)
            {
                m.WriteDate(a.Uid);
                m.WriteDate(a.Nick);
                m.WriteDate(a.Coin);
                m.WriteDate(a.SoundId);
                m.WriteDate(Now());
            }
            return m;
        }

        void SendPrize(Account a, int day)
        {
            a.PrizeDay = day;
            a.Coin += 500;
            MessageDate m = Msg(1, 10);
            m.WriteDate((byte)1);
            m.WriteDate(1);
            m.WriteDate((byte)0);
            m.WriteDate(500);
            a.Conn.Send(m);
        }

        MessageDate RoomList()
        {
            MessageDate m = Msg(2, 10);
            m.WriteDate((byte)Rooms.Count);
            foreach (RoomDef r in Rooms)
            {
                m.WriteDate(r.Index);
                m.WriteDate(r.Name);
                m.WriteDate(r.DeskType);
                m.WriteDate((byte)1);
                m.WriteDate(r.Min);
                m.WriteDate(r.Max);
            }
            return m;
        }

        // 2_11 *****************************************************************
        internal static MessageDate RoomAnswer(int ret, int opt, int room, string desc)
        {
            MessageDate m = Msg(2, 11);
            m.WriteDate(ret);
            m.WriteDate(opt);
            m.WriteDate(room);
            m.WriteDate(0);
            m.WriteDate(desc);
            return m;
        }

        void EnterRoom(Account a, int index)
        {
            RoomDef r = Rooms.Find(x => x.Index == index);
            if (r == null || a.Coin < r.Min)
            {
                a.Conn.Send(RoomAnswer(0, 1, index, r == null ? "房间不存在" : "金币不足"));
                return;
            }
            if (a.Desk != null) a.Desk.Remove(a);
            a.Conn.Send(RoomAnswer(1, 1, index, string.Empty));
            new Table(this, r).Seat(a);
        }

        void LeaveRoom(Account a)
        {
            int room = a.Desk != null ? a.Desk.Room.Index : 0;
            if (a.Desk != null) a.Desk.Remove(a);
            a.Conn.Send(RoomAnswer(1, 2, room, string.Empty));
        }

        // matches ***************************************************************
        MessageDate MatchInfo(byte cmd, byte scmd, Account a, byte opt, string desc)
        {
            MessageDate m = Msg(cmd, scmd);
            if (scmd == 23)
            {
                m.WriteDate(opt);
                m.WriteDate(desc);
                m.WriteDate((byte)(matchOn ? 1 : 0));
                if (!matchOn) return m;
            }
            int now = Now();
            m.WriteDate(2);
            m.WriteDate(3);
            m.WriteDate("午间争霸赛");
            m.WriteDate(a.MatchSigned ? 1 : 0);
            m.WriteDate(now < matchBegin ? 1 : 3);
            m.WriteDate(accounts.Values.Count(x => x.MatchSigned));
            m.WriteDate(matchBegin);
            m.WriteDate(matchEnd);
            m.WriteDate(0);
            m.WriteDate(0);
            m.WriteDate(30);
            m.WriteDate("第1名:10000金币 第2名:5000金币 第3名:2000金币");
            m.WriteDate(now - 60);
            m.WriteDate(matchEnd);
            return m;
        }

        // 2_21 sign up (a repeated 2_21 is a query), 2_22 cancel before the start (else a query)
        void MatchQuery(Account a, bool signup)
        {
            if (!matchOn)
            {
                a.Conn.Send(MatchInfo(2, 23, a, 0, "当前没有比赛"));
            }
            else if (signup && !a.MatchSigned)
            {
                a.MatchSigned = true;
                a.Conn.Send(MatchInfo(2, 23, a, 1, "报名成功"));
            }
            else if (!signup && a.MatchSigned && Now() < matchBegin)
            {
                a.MatchSigned = false;
                a.Conn.Send(MatchInfo(2, 23, a, 2, "取消报名成功"));
            }
            else
            {
                a.Conn.Send(MatchInfo(2, 40, a, 0, null));
            }
        }

        // portal (called by Portal under Sync) ***********************************
        internal string Guest()
        {
            int n = guestNo++;
            string pwd = Rng.Next(100000, 999999).ToString();
            return "guest" + n + "|游客" + n + "|" + (n % 2) + "|1|" + pwd + "|1";
        }

        internal string Register(string id, string pwd, string nick)
        {
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(pwd)) return "2|帐号或密码为空";
            if (accounts.ContainsKey(id)) return "1|帐号已存在";
            Account a = new Account { Id = id, Nick = string.IsNullOrEmpty(nick) ? id : nick, Uid = nextUid++ };
            a.Pwd = pwd.Length == 32 ? pwd.ToLowerInvariant() : MessageDate.JalrevexPwdMd5(pwd);
            a.SoundId = a.Uid % 2;
            accounts[id] = a;
            return "0|注册成功";
        }

        // console ****************************************************************
        public void Command(string line)
        {
            string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return;
            lock (Sync)
            {
                List<Account> on = accounts.Values.Where(x => x.Conn != null).ToList();
                switch (w[0])
                {
                    case "subsidy":
                    {
                        MessageDate m = Msg(2, 30);
                        m.WriteDate((byte)1);
                        m.WriteDate(byte.Parse(w.Length > 1 ? w[1] : "0"));
                        m.WriteDate(long.Parse(w.Length > 2 ? w[2] : "0"));
                        foreach (Account a in on) a.Conn.Send(m);
                        break;
                    }
                    case "match":
                        matchOn = true;
                        matchBegin = Now() + (w.Length > 1 ? int.Parse(w[1]) : 600);
                        matchEnd = Now() + 3600;
                        foreach (Account a in on) a.Conn.Send(MatchInfo(2, 40, a, 0, null));
                        break;
                    case "chat":
                        foreach (Account a in on)
                        {
                            if (a.Desk != null && w.Length > 2) a.Desk.BotChat(int.Parse(w[1]), w[2]);
                        }
                        break;
                    case "drop":
                        foreach (Session s in sessions.ToList()) s.Close();
                        break;
                    case "liang":
                        foreach (Account a in on)
                        {
                            if (a.Desk != null && w.Length > 1) a.Desk.BotLiang(int.Parse(w[1]));
                        }
                        break;
                    case "zahu":
                        ZahuNext = true;
                        break;
                    case "prize":
                        foreach (Account a in on) SendPrize(a, Now() / 86400);
                        break;
                    case "wall":
                        WallFile = w.Length > 1 ? w[1] : null;
                        break;
                    default:
                        Print("commands: subsidy STATE VALUE | match [SECONDS] | chat SEAT TEXT | drop | liang SEAT | zahu | prize | wall FILE");
                        return;
                }
                Print("ok " + w[0]);
            }
        }
    }
}
