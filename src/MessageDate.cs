/*
 * 网络消息包。帧格式: int32 后面部分的长度(cmd+scmd+body), byte MessageCmd, byte MessageSCmd, body。
 * 小端; 字符串 = int16 字节数 + UTF-8; bool = 1 字节 0/1。
 * 只用 System.*: 服务器替身也链接这个文件。
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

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
        byte[] b = new byte[2];
        BinaryPrimitives.WriteInt16LittleEndian(b, v);
        body.AddRange(b);
    }

    public void WriteDate(int v)
    {
        byte[] b = new byte[4];
        BinaryPrimitives.WriteInt32LittleEndian(b, v);
        body.AddRange(b);
    }

    public void WriteDate(long v)
    {
        byte[] b = new byte[8];
        BinaryPrimitives.WriteInt64LittleEndian(b, v);
        body.AddRange(b);
    }

    public void WriteDate(string s)
    {
        byte[] b = Encoding.UTF8.GetBytes(s ?? string.Empty);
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
        return data[pos++];
    }

    public short ReadInt16()
    {
        short v = BinaryPrimitives.ReadInt16LittleEndian(new ReadOnlySpan<byte>(data, pos, 2));
        pos += 2;
        return v;
    }

    public int ReadInt32()
    {
        int v = BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(data, pos, 4));
        pos += 4;
        return v;
    }

    public long ReadInt64()
    {
        long v = BinaryPrimitives.ReadInt64LittleEndian(new ReadOnlySpan<byte>(data, pos, 8));
        pos += 8;
        return v;
    }

    public string ReadString()
    {
        int len = ReadInt16();
        string s = Encoding.UTF8.GetString(data, pos, len);
        pos += len;
        return s;
    }

    //读满数组的长度
    public void ReadDate(ref byte[] b)
    {
        Array.Copy(data, pos, b, 0, b.Length);
        pos += b.Length;
    }

    //帧*******************************************************
    //整帧: 长度 + cmd + scmd + body
    public byte[] ToBytes()
    {
        byte[] frame = new byte[6 + body.Count];
        BinaryPrimitives.WriteInt32LittleEndian(frame, 2 + body.Count);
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
        int len = BinaryPrimitives.ReadInt32LittleEndian(head);
        if (len < 2)
        {
            throw new IOException("bad frame length " + len);
        }
        byte[] frame = new byte[len];
        if (!ReadFull(s, frame))
        {
            return null;
        }
        return FromFrame(frame);
    }

    static bool ReadFull(Stream s, byte[] b)
    {
        int n = 0;
        while (n < b.Length)
        {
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
        byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(pwd ?? string.Empty));
        return Convert.ToHexString(hash).ToLowerInvariant();
    }
}
