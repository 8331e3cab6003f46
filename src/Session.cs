/*
 * Wraps one TCP connection to a server. Connect resolves the host and opens the socket with a
 * bounded wait. Outgoing messages wait in a synchronized queue: Send peeks at the head, lets
 * FillSend serialize it into mSendBuffer through the PushSendBuffer overloads and writes
 * mSendOffset bytes, and DequeueSendMessage then removes it. Recv reads one length-prefixed frame
 * into mRecvBuffer, decodes every message in it through MessageFactory and Message.FromBuffer,
 * which read fields with the PopRecvBuffer overloads, and queues them for GetMessage. Connect,
 * Send and Recv report failure through State and a false return instead of throwing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class Session
{
    private TcpClient mTcpClient;

    /// <summary>
    /// Set before BeginConnect and left true after a successful connect, so it marks an open
    /// socket: Close acts only when it is set, and Connect refuses a second attempt while it is
    /// set.
    /// </summary>
    protected bool mIsConnecting;

    protected string mHost;

    protected int mPort;

    protected int mTimeout = 5 * 1000;    //单次连接超时 5秒

    /// <summary>
    /// Write cursor into mSendBuffer; each PushSendBuffer advances it by the bytes written, and
    /// Send transmits bytes 0 to mSendOffset.
    /// </summary>
    protected int mSendOffset = 0;

    /// <summary>
    /// Read cursor into mRecvBuffer; Recv resets it to 0 for each frame and every PopRecvBuffer
    /// advances it, which is how Recv measures what each message consumed.
    /// </summary>
    protected int mRecvOffset = 0;

    /// <summary>
    /// Marks a disconnect made by this side; Recv uses it to report ProcessTimeOut instead of
    /// ProcessFail when a read throws.
    /// </summary>
    protected volatile bool mActiveOff = false;

    protected volatile SessionState mState = SessionState.Idle;

    public static int TryCount       = 3;

    public static int TimeOuts       = 60 * 1000;

    /// <summary>
    /// Sizes both buffers; Recv rejects any frame whose body would not fit after the header.
    /// </summary>
    public static int BufferSize     = 65535;

    protected byte[] mSendBuffer = new byte[BufferSize];

    protected byte[] mRecvBuffer = new byte[BufferSize];

    /// <summary>
    /// Queue.Synchronized locks each single Enqueue, Dequeue, Peek, Count or Clear call; a Peek
    /// followed by a Dequeue is two separate locked calls.
    /// </summary>
    protected Queue mSendQueue = Queue.Synchronized(new Queue());

    protected Queue mRecvQueue = Queue.Synchronized(new Queue());


    public string Host
    {
        get { return mHost; }

        set { mHost = value; }
    }

    public int Port
    {
        get { return mPort; }

        set { mPort = value; }
    }

    public int Timeout
    {
        get { return mTimeout; }
        set { mTimeout = value; }
    }

    public bool ActiveOff
    {
        get { return mActiveOff; }
        set { mActiveOff = value; }
    }

    public SessionState State
    {
        get { return mState; }
        set { mState = value; }
    }

    /// <summary>
    /// Send calls this before writing, so the bytes sent come only from what an override pushes;
    /// this base version writes nothing.
    /// </summary>
    public virtual void FillSend(Message msg)
    {

    }

    public bool Connect()
    {
        return Connect(mHost, mPort, mTimeout);
    }

    /// <summary>
    /// Runs when BeginConnect completes, whether it succeeded or failed, and releases the WaitOne
    /// in Connect early; success is judged afterwards from TcpClient.Connected.
    /// </summary>
    private void ConnectCallback(IAsyncResult ret)
    {
        ManualResetEvent timeoutObject = (ManualResetEvent)ret.AsyncState;
        timeoutObject.Set();
    }

    public bool Connect(string host, int port,int timeout)
    {
        if (mIsConnecting)
        {
            Debug.LogError("{Session.Connect}正在连接中,无法重复连接");
            mState = SessionState.ConnectFail;
            return false;
        }

        // Only the first resolved address is tried; an empty result or a DNS exception ends in
        // ConnectFail.
        IPAddress[] address = null;
        try
        {
            address = Dns.GetHostAddresses(host);
            if (address.Length == 0)
            {
                Debug.LogError("{Session.Connect}主机名解析的地址数为0:" + host);
                mState = SessionState.ConnectFail;
                return false;
            }
        }
        catch (Exception err)
        {
            Debug.LogException(err);
            mState = SessionState.ConnectFail;
            return false;
        }

        try
        {
            ManualResetEvent timeoutObject = new ManualResetEvent(false);
            mTcpClient = new TcpClient();
            // The same timeout also applies to the blocking reads and writes, so a Read in Recv
            // that gets no data for that long throws into Recv's catch.
            mTcpClient.ReceiveTimeout = timeout;//接收超时时间
            mTcpClient.SendTimeout = timeout;//发送超时时间
            mIsConnecting = true;
            // The connect runs asynchronously and WaitOne caps the wait: with the default 5000 ms,
            // a server that never answers makes Connect return false after about 5 s.
            mTcpClient.BeginConnect(address[0], port, new AsyncCallback(ConnectCallback), timeoutObject);
            timeoutObject.WaitOne(timeout);//设置等待超时时间

            // Connected is false both after a timed-out wait and after a failed attempt; both
            // cases close the client and report ConnectFail.
            if (!mTcpClient.Connected)
            {
                mTcpClient.Close();
                mIsConnecting = false;
                Debug.Log("{Session.Connect}远程服务器无响应:" + host + "(" + address[0] + ") " + port);
                mState = SessionState.ConnectFail;
                return false;
            }
        }
        catch (Exception err)
        {
            Debug.LogError("{Session.Connect}:" + err);
            mState = SessionState.NetError;
            return false;
        }
        return true;
    }

    /// <summary>
    /// A second call does nothing because mIsConnecting is cleared; State and the queues stay as
    /// they are, which is Reset's job.
    /// </summary>
    public void Close()
    {
        if (mTcpClient != null && mIsConnecting)
        {
            mTcpClient.Close();
            mIsConnecting = false;
        }
    }

    /// <summary>
    /// Drops all pending outgoing and received messages and sets State back to Idle without
    /// touching the socket.
    /// </summary>
    public void Reset()
    {
        mSendQueue.Clear();
        mRecvQueue.Clear();

        mState = SessionState.Idle;
    }

    /// <summary>
    /// Only queues the message; nothing goes out until Send is called.
    /// </summary>
    public void SendMessage(Message msg)
    {
        if (mSendQueue != null)
        {
			Debug.Log("T:" + msg.GetMsgType());
            mSendQueue.Enqueue(msg);
        }
    }

    /// <summary>
    /// Returns null when nothing has been received, otherwise removes and returns the oldest
    /// decoded message.
    /// </summary>
    public Message GetMessage()
    {
        if (mRecvQueue == null || mRecvQueue.Count <= 0)
        {
            return null;
        }

        Debug.Log("R:" + ((Message)mRecvQueue.Peek()).GetMsgType());
        return (Message)mRecvQueue.Dequeue();
    }

    /// <summary>
    /// Sends only the head message and leaves it queued, so a failed send keeps it for another try
    /// and the caller removes it with DequeueSendMessage. Returns false for an empty queue as well
    /// as for a network error; only the error sets NetError.
    /// </summary>
    public bool Send()
    {
        if(mSendQueue != null && mSendQueue.Count > 0)
        {
            try
            {
                Message msg = (Message)mSendQueue.Peek();//查看队列但不删除

                //填充 发送buffer.
                FillSend(msg);

                //发送消息.
                NetworkStream iStream = mTcpClient.GetStream();
                iStream.Write(mSendBuffer, 0, mSendOffset);
                iStream.Flush();
            }
            catch (Exception err)
            {
                Debug.LogError("{Session.Send}:" + err);
                mState = SessionState.NetError;
                return false;
            }
            return true;
        }
        return false;
    }
	

    //分包处理..
    public bool Recv()
    {
        int rcvHeadSize = 0;

        //len size
        int rcvBodySize = 0;


        mRecvOffset = 0;
        try
        {
            //接收协议头部4字节msgSize, .
            NetworkStream iStream = mTcpClient.GetStream();
            // Loops because Read may return fewer bytes than asked; a Read that returns 0 means
            // the server closed the stream.
            while (rcvHeadSize < Message.RecvHeadSize)
            {
                int mRecv = iStream.Read(mRecvBuffer, rcvHeadSize, Message.RecvHeadSize - rcvHeadSize);
                if (mRecv == 0)
                {
                    Debug.Log("服务器断开连接...");
                    mState = SessionState.Disconnect;
                    return false;
                }

                rcvHeadSize += mRecv;
            }

            //获取body size.
            int msgSize = 0;
            // The frame length is the int at the start of the buffer, read at mRecvOffset 0, which
            // moves the cursor past it.
            PopRecvBuffer(out msgSize);

            // A zero length is an error, and so is any body longer than BufferSize minus
            // Message.RecvHeadSize, which would overflow mRecvBuffer.
            if (msgSize == 0 || msgSize > (BufferSize - Message.RecvHeadSize))
            {
                Debug.LogError("{Session.Recv}接收消息大小错误,msgSize:" + msgSize);
                mState = SessionState.MsgError;
                return false;
            }

            //不够数据收..
            while(rcvBodySize < msgSize)
            {
                // Appends each chunk right after what has already arrived, so the body ends up
                // just behind the header.
                int mRecv = iStream.Read(mRecvBuffer, rcvHeadSize + rcvBodySize, msgSize - rcvBodySize);
                if (mRecv == 0)
                {
                    Debug.Log("[服务器断开连接...");
                    mState = SessionState.Disconnect;
                    return false;
                }

                rcvBodySize += mRecv;
            }


            //可能有多条消息.
            while(rcvBodySize > 0)
            {
                //保存偏移值
                int offset = mRecvOffset;

                //接收 protocol_id.
                short protocol_id = 0;
                // Each message in the body starts with a 2-byte protocol id, which selects the
                // message type to build.
                PopRecvBuffer(out protocol_id);

                //创建消息.
                Message msg = MessageFactory.CreateMessage(protocol_id);
                // An unknown id stops decoding; messages already queued from this frame stay in
                // mRecvQueue.
                if (msg == null)
                {
                    mState = SessionState.MsgError;
                    return false;
                }

                //解析消息.
                msg.FromBuffer(this);
                if(mRecvQueue != null)
                {
                    mRecvQueue.Enqueue(msg);
                }

                // Each message reduces the remaining count by the bytes its FromBuffer consumed.
                // For a 10-byte body holding messages of 6 and 4 bytes, rcvBodySize goes 10, 4, 0
                // and the loop stops after two messages.
                rcvBodySize -= mRecvOffset - offset;
            }

            //计算偏移值
            if((mRecvOffset - Message.RecvHeadSize) != msgSize)
            {
                // Reached when decoding consumed more or fewer bytes than msgSize past the header;
                // an overrun makes rcvBodySize negative, ends the loop and lands here.
                Debug.LogError("{Session.Recv}接收消息大小匹配错误, msgSize:" + msgSize + ", defSize:" + ((mRecvOffset - Message.RecvHeadSize)));
                mState = SessionState.MsgError;
                return false;
            }

        }
        catch (Exception err)
        {
            //正常超时断开.
            if (mActiveOff)
            {
                // Read timeouts and socket resets both arrive here as exceptions; mActiveOff
                // decides which state is reported.
                Debug.Log("{Session.Recv}主动断开 : " + err);
                mState = SessionState.ProcessTimeOut;
            }
            //非正常断开(被动).
            else
            {
                Debug.Log("{Session.Recv}RST关闭 : " + err);
                mState = SessionState.ProcessFail;
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Removes the message that Send just wrote; it does nothing when the queue is empty.
    /// </summary>
    public void DequeueSendMessage()
    {
        if (mSendQueue != null && mSendQueue.Count != 0)
        {
            mSendQueue.Dequeue();
        }
    }

    /// <summary>
    /// The fixed-size overloads copy BitConverter bytes, which use the host's byte order, and
    /// advance mSendOffset by the size of the type; CopyTo throws if the value would not fit in
    /// mSendBuffer.
    /// </summary>
    public void PushSendBuffer(float data)
    {
        byte[] send_data = BitConverter.GetBytes(data);
        send_data.CopyTo(mSendBuffer, mSendOffset);
        mSendOffset += 4;
    }


    public void PushSendBuffer(int data)
    {
        byte[] send_data = BitConverter.GetBytes(data);
        send_data.CopyTo(mSendBuffer, mSendOffset);
        mSendOffset += 4;
    }

    public void PushSendBuffer(uint data)
    {
        byte[] send_data = BitConverter.GetBytes(data);
        send_data.CopyTo(mSendBuffer, mSendOffset);
        mSendOffset += 4;
    }

    public void PushSendBuffer(short data)
    {
        byte[] send_data = BitConverter.GetBytes(data);
        send_data.CopyTo(mSendBuffer, mSendOffset);
        mSendOffset += 2;
    }

    public void PushSendBuffer(ushort data)
    {
        byte[] send_data = BitConverter.GetBytes(data);
        send_data.CopyTo(mSendBuffer, mSendOffset);
        mSendOffset += 2;
    }

    public void PushSendBuffer(byte data)
    {
        mSendBuffer[mSendOffset] = data;
        mSendOffset += 1;
    }

    public void PushSendBuffer(sbyte data)
    {
        mSendBuffer[mSendOffset] = (byte)data;
        mSendOffset += 1;
    }


    public void PushSendBuffer(long p_data)
    {
        byte[] send_data = BitConverter.GetBytes(p_data);
        send_data.CopyTo(mSendBuffer, mSendOffset);
        mSendOffset += 8;
    }

    public void PushSendBuffer(ulong p_data)
    {
        byte[] send_data = BitConverter.GetBytes(p_data);
        send_data.CopyTo(mSendBuffer, mSendOffset);
        mSendOffset += 8;
    }

    /// <summary>
    /// Writes a 2-byte length and then the raw bytes, the layout that PopRecvBufferUTF8_Len reads
    /// back; with a length of 0 only the zero prefix is written.
    /// </summary>
    public void PushSendBuffer(byte[] data, UInt16 length)
    {
        byte[] send_data = BitConverter.GetBytes(length);
        send_data.CopyTo(mSendBuffer, mSendOffset);
        mSendOffset += 2;//写入数据长度.

        if (length > 0)
        {
            data.CopyTo(mSendBuffer, mSendOffset);
            mSendOffset += length;
        }
    }

    public void PushSendBuffer(byte[] data)
    {
        int len = data == null ? 0 : data.Length;
        byte[] send_data = BitConverter.GetBytes(len);
        send_data.CopyTo(mSendBuffer, mSendOffset);
        mSendOffset += 1;//写入数据长度.
        if (len > 0)
        {
            data.CopyTo(mSendBuffer, mSendOffset);
            mSendOffset += data.Length;
        }
    }

	/// <summary>
	/// Null becomes the empty string, so a 2-byte zero prefix is still written; the prefix holds
	/// the length of the byte array that GameTool.GetStringByUTF8 returns.
	/// </summary>
	public void PushSendBufferUTF8_Len(string str)
	{
		if (str == null)
		{
			str = string.Empty;
		}
		byte[] utf8bytes = GameTool.GetStringByUTF8(str);
		PushSendBuffer(utf8bytes, (UInt16)utf8bytes.Length);
	}

    public void PushSendBuffer(string data)
    {
        // Encodes UTF-16, two bytes per character, behind a 1-byte byte-count prefix, matching
        // PopRecvBuffer(out string); only the first 127 characters (254 bytes) fit the prefix.
        byte[] str_data = System.Text.Encoding.Unicode.GetBytes(data);
        int len = Math.Min(str_data.Length, 254);
        byte[] send_data = BitConverter.GetBytes(len);
        send_data.CopyTo(mSendBuffer, mSendOffset);
        mSendOffset += 1;//写入数据长度.
        if (len > 0)
        {
            Array.Copy(str_data, 0, mSendBuffer, mSendOffset, len);
            mSendOffset += len;
        }
    }


    /// <summary>
    /// Each fixed-size read takes its bytes at mRecvOffset in host byte order and advances by the
    /// size of the type, mirroring the matching PushSendBuffer overload.
    /// </summary>
    public void PopRecvBuffer(out  float ret)
    {
        ret = BitConverter.ToSingle(mRecvBuffer, mRecvOffset);
        mRecvOffset += 4;
    }

    public void PopRecvBuffer(out int ret)
    {
        //单字节序
        ret = BitConverter.ToInt32(mRecvBuffer, mRecvOffset);
        mRecvOffset += 4;
    }

    public void PopRecvBuffer(out uint ret)
    {
        // Reads a signed value and casts it, which keeps the bit pattern: four 0xFF bytes give
        // uint.MaxValue.
        ret = (uint)BitConverter.ToInt32(mRecvBuffer, mRecvOffset);
        mRecvOffset += 4;
    }

    public void PopRecvBuffer(out short ret)
    {
        ret = BitConverter.ToInt16(mRecvBuffer, mRecvOffset);
        mRecvOffset += 2;
    }

    public void PopRecvBuffer(out ushort ret)
    {
        ret = (ushort)BitConverter.ToInt16(mRecvBuffer, mRecvOffset);
        mRecvOffset += 2;
    }

    public void PopRecvBuffer(out byte ret)
    {
        ret = mRecvBuffer[mRecvOffset];
        mRecvOffset += 1;
    }

    public void PopRecvBuffer(out sbyte ret)
    {
        ret = (sbyte)mRecvBuffer[mRecvOffset];
        mRecvOffset += 1;
    }

    public void PopRecvBuffer(out long p_ret)
    {
        p_ret = BitConverter.ToInt64(mRecvBuffer, mRecvOffset);
        mRecvOffset += 8;
    }

    public void PopRecvBuffer(out ulong p_ret)
    {
        p_ret = (ulong)BitConverter.ToInt64(mRecvBuffer, mRecvOffset);
        mRecvOffset += 8;
    }

    /// <summary>
    /// A 1-byte length prefix caps the data at 255 bytes; a length of zero yields null rather than
    /// an empty array.
    /// </summary>
    public void PopRecvBuffer(out byte[] ret)
    {
        byte strSize = mRecvBuffer[mRecvOffset];
        mRecvOffset += 1;
        if (strSize == 0)
        {
            ret = null;
            return;
        }
        ret = new byte[strSize];
        Array.Copy(mRecvBuffer, mRecvOffset, ret, 0, strSize);
        mRecvOffset += strSize;
    }

    /// <summary>
    /// The prefix counts bytes of UTF-16 text, two per character, so 254 bytes hold 127 characters;
    /// a zero prefix yields String.Empty.
    /// </summary>
    public void PopRecvBuffer(out string ret)
    {
        byte strSize = mRecvBuffer[mRecvOffset];
        mRecvOffset += 1;
        if (strSize == 0)
        {
            ret = String.Empty;
            return;
        }
        ret = System.Text.Encoding.Unicode.GetString(mRecvBuffer, mRecvOffset, strSize);
        mRecvOffset += strSize;
    }

	/// <summary>
	/// The 2-byte prefix is read as UInt16, allowing up to 65535 bytes; this pairs with
	/// PushSendBufferUTF8_Len.
	/// </summary>
	public void PopRecvBufferUTF8_Len(out string ret)
	{
		UInt16 strSize = (UInt16)BitConverter.ToInt16(mRecvBuffer, mRecvOffset);
		mRecvOffset += 2;
		if (strSize == 0)
		{
			ret = String.Empty;
			return;
		}
		ret = System.Text.Encoding.UTF8.GetString(mRecvBuffer, mRecvOffset, strSize);
		mRecvOffset += strSize;
	}


    /// <summary>
    /// Reads the same UTF-8 text as PopRecvBufferUTF8_Len but with a 1-byte prefix, which caps the
    /// text at 255 bytes.
    /// </summary>
    public void PopRecvBuffUTF8_Len8(out string ret)
    {
        byte strSize = 0;
        PopRecvBuffer(out strSize);
        if (strSize == 0)
        {
            ret = String.Empty;
            return;
        }
        ret = System.Text.Encoding.UTF8.GetString(mRecvBuffer, mRecvOffset, strSize);
        mRecvOffset += strSize;
    }
}
