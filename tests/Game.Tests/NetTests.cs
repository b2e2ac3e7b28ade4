// NET: the frame format a login depends on (over a real socket, through MessageManage's reader thread and Update).
// MessageDate is not named here: the GameServer reference links a second copy.
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class NetTests
{
    /// <summary>
    /// Writes a string as a 16-bit byte count followed by its UTF-8 bytes; "张三" is 6 bytes, so it
    /// goes out as 6 and then those 6 bytes.
    /// </summary>
    static void Str(BinaryWriter w, string s)
    {
        byte[] b = Encoding.UTF8.GetBytes(s);
        w.Write((short)b.Length);
        w.Write(b);
    }

    [Fact]
    public void FramesCrossTheSocketAndLoginFillsMyPlayer()
    {
        EngineHost.Reset();
        // Cleared so that the wait loop below stops on this login's reply and not on a state left
        // by an earlier test.
        MessageLogic.m_LoginState = 0;
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        new GameObject("MessageManage").AddComponent<MessageManage>();
        Assert.True(MessageManage.Connect("127.0.0.1", ((IPEndPoint)l.LocalEndpoint).Port));
        using (TcpClient server = l.AcceptTcpClient())
        {
            BinaryReader r = new BinaryReader(server.GetStream());
            MessageLogic.SendMsg_3_1(1, 5, 6);
            // Each frame is a 4-byte length and then the body: 11 is the three header bytes 3, 1,
            // 1 plus the two 4-byte ints 5 and 6.
            Assert.Equal(11, r.ReadInt32());
            Assert.Equal(new byte[] { 3, 1, 1 }, r.ReadBytes(3));
            Assert.Equal(5, r.ReadInt32());
            Assert.Equal(6, r.ReadInt32());

            MemoryStream body = new MemoryStream();
            BinaryWriter w = new BinaryWriter(body);
            w.Write((byte)1); w.Write((byte)1);
            w.Write(1); Str(w, "ok"); w.Write(77); Str(w, "张三"); w.Write(123456789012L); w.Write(1); w.Write(1700000000);
            BinaryWriter sw = new BinaryWriter(server.GetStream());
            sw.Write((int)body.Length);
            sw.Write(body.ToArray());
            sw.Flush();

            // Waits up to 200 × 10 ms, about 2 s, stepping the engine so Update handles what the
            // reader thread received.
            for (int i = 0; i < 200 && MessageLogic.m_LoginState != 1; i++)
            {
                Thread.Sleep(10);
                EngineHost.Step();
            }
        }
        // Closed before the asserts, so a failing assert leaves no connection open.
        MessageManage.Close();
        l.Stop();
        Assert.Equal(1, MessageLogic.m_LoginState);
        Assert.Equal(77, Desk.Players[0].Uid);
        Assert.Equal("张三", Desk.Players[0].Nick);
        Assert.Equal(123456789012L, Desk.Players[0].m_Coin0);
        Assert.Equal(1700000000, MessageLogic.Time_Server);
    }
}
