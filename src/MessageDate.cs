/*
 * 网络消息包。帧格式: int32 后面部分的长度(cmd+scmd+body), byte MessageCmd, byte MessageSCmd, body。
 * 小端; 字符串 = int16 字节数 + UTF-8; bool = 1 字节 0/1。
 * 只用 Unity 4 的 Mono (.NET 2.0/3.5) 也有的 System.*: 服务器替身也链接这个文件。
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Holds either an outgoing message built in body by the WriteDate overloads and framed by ToBytes,
/// or an incoming one read in order from data through pos; the two buffers are separate, so written
/// bytes cannot be read back.
/// </summary>
public class MessageDate
{
    public byte MessageCmd;
    public byte MessageSCmd;

    private List<byte> body = new List<byte>();
    private byte[] data = new byte[0];  //收到的包体
    private int pos = 0;                //读位置

    public MessageDate()
    {
    }

    //写入*****************************************************
    public void WriteDate(byte b)
    {
        body.Add(b);
    }

    public void WriteDate(bool b)
    {
        body.Add(b ? (byte)1 : (byte)0);
    }

    public void WriteDate(short v)
    {
        // Little reverses the converter's bytes on big-endian machines, so the wire stays
        // little-endian on every platform.
        body.AddRange(Little(BitConverter.GetBytes(v)));
    }

    public void WriteDate(int v)
    {
        body.AddRange(Little(BitConverter.GetBytes(v)));
    }

    public void WriteDate(long v)
    {
        body.AddRange(Little(BitConverter.GetBytes(v)));
    }

    public void WriteDate(string s)
    {
        // null is written like an empty string: length 0 and no bytes.
        byte[] b = Encoding.UTF8.GetBytes(s ?? string.Empty);
        // The int16 prefix limits a string to 32767 UTF-8 bytes.
        WriteDate((short)b.Length);
        body.AddRange(b);
    }

    //原样写入字节, 没有长度
    public void WriteDate(byte[] b)
    {
        body.AddRange(b);
    }

    //读取*****************************************************
    public byte ReadByte()
    {
        // Reads advance pos with no length check of their own; reading past the body throws from
        // the array access.
        return data[pos++];
    }

    public short ReadInt16()
    {
        return BitConverter.ToInt16(Take(2), 0);
    }

    public int ReadInt32()
    {
        return BitConverter.ToInt32(Take(4), 0);
    }

    public long ReadInt64()
    {
        return BitConverter.ToInt64(Take(8), 0);
    }

    //读 n 个字节, 按本机字节序排好
    byte[] Take(int n)
    {
        byte[] b = new byte[n];
        // Copies first, so Little can reverse in place without touching data.
        Array.Copy(data, pos, b, 0, n);
        pos += n;
        return Little(b);
    }

    //协议是小端, BitConverter 按本机字节序: 大端机器上翻转(就地)
    static byte[] Little(byte[] b)
    {
        if (!BitConverter.IsLittleEndian)
        {
            Array.Reverse(b);
        }
        return b;
    }

    public string ReadString()
    {
        // Reads the same prefix WriteDate(string) writes: bytes 03 00 followed by abc give "abc".
        int len = ReadInt16();
        string s = Encoding.UTF8.GetString(data, pos, len);
        pos += len;
        return s;
    }

    //读满数组的长度
    public void ReadDate(ref byte[] b)
    {
        // Fills exactly b.Length bytes, so the caller sizes the array beforehand.
        Array.Copy(data, pos, b, 0, b.Length);
        pos += b.Length;
    }

    //帧*******************************************************
    //整帧: 长度 + cmd + scmd + body
    public byte[] ToBytes()
    {
        // Six header bytes, then the body; the length counts cmd and scmd, so a 10-byte body gives
        // length 12 and a 16-byte frame.
        byte[] frame = new byte[6 + body.Count];
        Little(BitConverter.GetBytes(2 + body.Count)).CopyTo(frame, 0);
        frame[4] = MessageCmd;
        frame[5] = MessageSCmd;
        body.CopyTo(frame, 6);
        return frame;
    }

    //长度之后的部分: cmd + scmd + body
    public static MessageDate FromFrame(byte[] frame)
    {
        MessageDate msg = new MessageDate();
        msg.MessageCmd = frame[0];
        msg.MessageSCmd = frame[1];
        // The frame here excludes the length prefix, so data is everything after cmd and scmd,
        // read from pos 0.
        msg.data = new byte[frame.Length - 2];
        Array.Copy(frame, 2, msg.data, 0, msg.data.Length);
        return msg;
    }

    //从流读一帧; 流结束时返回 null
    public static MessageDate ReadFrame(Stream s)
    {
        byte[] head = new byte[4];
        if (!ReadFull(s, head))
        {
            return null;
        }
        int len = BitConverter.ToInt32(Little(head), 0);
        // The length covers cmd and scmd, so a value below 2 cannot hold them and throws
        // IOException.
        if (len < 2)
        {
            throw new IOException("bad frame length " + len);
        }
        byte[] frame = new byte[len];
        if (!ReadFull(s, frame))
        {
            // A stream that ends mid-frame also returns null, the same as ending at a frame
            // boundary.
            return null;
        }
        return FromFrame(frame);
    }

    static bool ReadFull(Stream s, byte[] b)
    {
        int n = 0;
        while (n < b.Length)
        {
            // Read can return fewer bytes than asked, so it loops; 0 means the stream has ended.
            int r = s.Read(b, n, b.Length - n);
            if (r <= 0)
            {
                return false;
            }
            n += r;
        }
        return true;
    }

    //密码: UTF-8 的 MD5, 32 位小写十六进制
    public static string JalrevexPwdMd5(string pwd)
    {
        byte[] hash;
        using (MD5 md5 = MD5.Create())
        {
            // null is hashed like an empty string.
            hash = md5.ComputeHash(Encoding.UTF8.GetBytes(pwd ?? string.Empty));
        }
        StringBuilder sb = new StringBuilder();
        foreach (byte b in hash)
        {
            // x2 gives two lowercase hex digits per byte, 32 characters for the 16-byte MD5.
            sb.Append(b.ToString("x2"));
        }
        return sb.ToString();
    }
}
