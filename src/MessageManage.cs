/*
 * 网络连接: 场景里的一个组件(GameRoot 下的 MessageManage 物体; 帧格式见 MessageDate.cs 开头)。
 * 静态方法连接/发送/关闭; 读线程把收到的帧放进队列,
 * Update 在主线程把每帧交给 MessageLogic (cmd 1-3) 并触发 event_MessageArrivaled (GameMsg 取 cmd 4)。
 * 连接意外断开时走 MessageLogic.OnSocketClose(2)。
 */
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

public class MessageManage : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it holds the instance that woke most recently.
    /// </summary>
    public static MessageManage Self;

    /// <summary>
    /// client and stream are swapped in Connect and nulled in Close under lockObj, and SendMessage
    /// writes under that same lock, so a send never runs against a half-closed connection.
    /// </summary>
    static TcpClient client;
    static NetworkStream stream;
    static int connId = 0;                  //每次连接/关闭加一, 旧读线程的断开不再算数
    static bool dropped = false;            //读线程发现断开
    /// <summary>
    /// Filled by the read thread and drained by Update on the main thread, and every access holds
    /// lockObj.
    /// </summary>
    static Queue<MessageDate> recvQueue = new Queue<MessageDate>();
    static object lockObj = new object();

    void Awake()
    {
        Self = this;
    }

    void Start()
    {
        StartCoroutine(ReadLocalUserInfo());
    }

    //等一帧, 让登录窗口先显示, 再通知本地保存的游客账号
    IEnumerator ReadLocalUserInfo()
    {
        yield return null;
        MessageLogic.GetLocalUserInfo();
    }

    /// <summary>
    /// Close runs first and bumps connId, so a read thread from an earlier connection can no longer
    /// queue frames or report a drop. The TcpClient.Connect call blocks the caller until it
    /// connects or fails. On SocketException it returns false with client and stream left null.
    /// </summary>
    public static bool Connect(string host, int port)
    {
        Close();
        try
        {
            TcpClient c = new TcpClient();
            c.NoDelay = true;
            c.Connect(host, port);
            lock (lockObj)
            {
                client = c;
                stream = c.GetStream();
                dropped = false;
                recvQueue.Clear();
            }
        }
        catch (SocketException e)
        {
            Debug.Log("connect " + host + ":" + port + " failed: " + e.Message);
            return false;
        }
        // id and the stream are copied into locals so the thread keeps its own connection even
        // after a later Close or Connect changes the statics. For example, connId 0 becomes 1 in
        // Close, so the new thread reads with id 1.
        int id = connId;
        NetworkStream s = stream;
        Thread t = new Thread(() => ReadLoop(s, id));
        // A background thread does not keep the process alive after the game quits.
        t.IsBackground = true;
        t.Start();
        return true;
    }

    /// <summary>
    /// Reads frames until ReadFrame returns null or throws. It then reports a drop only if no Close
    /// has happened since this thread started, so closing the connection on purpose never raises
    /// OnSocketClose.
    /// </summary>
    static void ReadLoop(NetworkStream s, int id)
    {
        try
        {
            while (true)
            {
                MessageDate msg = MessageDate.ReadFrame(s);
                if (msg == null)
                {
                    break;
                }
                lock (lockObj)
                {
                    // A stale thread leaves here without reaching the drop flag below.
                    if (id != connId) return;
                    recvQueue.Enqueue(msg);
                }
            }
        }
        catch (System.Exception)
        {
        }
        lock (lockObj)
        {
            if (id == connId) dropped = true;
        }
    }

    public static void InitMessageHead(MessageDate msg, byte cmd, byte scmd)
    {
        msg.MessageCmd = cmd;
        msg.MessageSCmd = scmd;
    }

    /// <summary>
    /// Does nothing while not connected. A failed write sets dropped, and Update then handles it
    /// like a drop seen by the read thread.
    /// </summary>
    public static void SendMessage(MessageDate msg)
    {
        lock (lockObj)
        {
            if (stream == null)
            {
                return;
            }
            try
            {
                byte[] b = msg.ToBytes();
                stream.Write(b, 0, b.Length);
            }
            catch (System.Exception)
            {
                dropped = true;
            }
        }
    }

    /// <summary>
    /// Works when nothing is connected. Clearing the queue and the flag keeps frames and drops from
    /// the old connection out of Update.
    /// </summary>
    public static void Close()
    {
        lock (lockObj)
        {
            connId++;
            dropped = false;
            recvQueue.Clear();
            if (client != null)
            {
                client.Close();
            }
            client = null;
            stream = null;
        }
    }

    /// <summary>
    /// The lock is taken once per frame, so the read thread is not held up while DealMessage runs.
    /// A drop is handled only after the queue is empty, so frames that arrived before it are still
    /// processed.
    /// </summary>
    void Update()
    {
        while (true)
        {
            MessageDate msg;
            bool drop;
            lock (lockObj)
            {
                drop = dropped;
                msg = recvQueue.Count > 0 ? recvQueue.Dequeue() : null;
            }
            if (msg == null)
            {
                if (drop)
                {
                    // Close resets dropped, so OnSocketClose fires once per drop.
                    Close();
                    MessageLogic.OnSocketClose(2);
                }
                return;
            }
            MessageLogic.DealMessage(msg);
        }
    }
}
