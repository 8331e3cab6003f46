/*
 * Tests the session wire format over real loopback TCP: one frame arriving in several writes,
 * frames whose size or protocol id do not fit, and the head each session type writes before a
 * body. Receive and Sent each start a one-shot listener on a free port, run a session against it
 * and close it before collecting the server side. Messages are registered with MessageFactory once
 * in the static constructor so that Recv can map their protocol ids to types.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

public class SessionTests
{
    static SessionTests()
    {
        // Only these two ids decode; any other id in a frame is unregistered for every test in
        // this class.
        MessageFactory.RegisterMsg(new GCRecharge());
        MessageFactory.RegisterMsg(new GCRetResetName());
    }

    // One message of a frame body: protocol id, then its fields.
    static byte[] Msg(MsgDef id, params byte[] fields)
    {
        // The id takes 2 bytes in host byte order, followed by the raw field bytes.
        return BitConverter.GetBytes((short)id).Concat(fields).ToArray();
    }

    // The frame head: body size; Recv reads it, then that many body bytes.
    static byte[] Frame(int size, params byte[][] msgs)
    {
        // The size is taken as given, not counted from the messages, so tests can write sizes that
        // do not match the body.
        return BitConverter.GetBytes(size).Concat(msgs.SelectMany(m => m)).ToArray();
    }

    // Serves the writes on a loopback port, one TCP write each, while the game's session receives one frame.
    static Session Receive(out bool ok, params byte[][] writes)
    {
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint for
        // Connect.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Task server = Task.Run(async () =>
        {
            using (TcpClient peer = await listener.AcceptTcpClientAsync())
            {
                // NoDelay and the 50 ms pause between writes make each piece tend to arrive on its
                // own, so one Recv has to put the frame together.
                peer.NoDelay = true;
                foreach (byte[] w in writes)
                {
                    await peer.GetStream().WriteAsync(w, 0, w.Length);
                    await Task.Delay(50);
                }
            }
        });
        GameSession s = new GameSession();
        Assert.True(s.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, 5000));
        ok = s.Recv();
        s.Close();
        server.Wait(5000);
        listener.Stop();
        return s;
    }

    // Everything the session writes for the queued messages, sent one by one as NetworkLogic does.
    static BinaryReader Sent(Session s, params Message[] msgs)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Task<byte[]> server = Task.Run(async () =>
        {
            using (TcpClient peer = await listener.AcceptTcpClientAsync())
            {
                MemoryStream all = new MemoryStream();
                // CopyToAsync ends only when the client closes, so the Close in Sent is what lets
                // this task return.
                await peer.GetStream().CopyToAsync(all);
                return all.ToArray();
            }
        });
        Assert.True(s.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, 5000));
        foreach (Message m in msgs)
            s.SendMessage(m);
        // Output order is checked against queue order: one Send per queued message, each followed
        // by removing that message from the queue.
        foreach (Message m in msgs)
        {
            Assert.True(s.Send());
            s.DequeueSendMessage();
        }
        s.Close();
        Assert.True(server.Wait(5000));
        listener.Stop();
        return new BinaryReader(new MemoryStream(server.Result));
    }

    [Fact]
    public void FrameSplitAcrossWritesArrivesAsEachOfItsMessagesWithTheirFields()
    {
        // Body size 10: GCRecharge is 2 id bytes, 1 type byte and a 4-byte int (7), and
        // GCRetResetName is 2 id bytes and 1 byte (3).
        byte[] frame = Frame(10,
            Msg(MsgDef.GCRecharge, BitConverter.GetBytes(1234).Prepend((byte)GCRecharge.GCRechargeType.RechargeSucc).ToArray()),
            Msg(MsgDef.GCRetResetName, 1));

        bool ok;
        // The 14-byte frame is cut after 2 bytes, inside the size, and again after 7, inside the
        // first message.
        Session s = Receive(out ok, frame.Take(2).ToArray(), frame.Skip(2).Take(5).ToArray(), frame.Skip(7).ToArray());

        Assert.True(ok);
        GCRecharge recharge = Assert.IsType<GCRecharge>(s.GetMessage());
        Assert.Equal(1234, recharge.mTabID);
        Assert.Equal(1, Assert.IsType<GCRetResetName>(s.GetMessage()).m_nOpearRet);
        // Once both messages are taken, the queue gives null.
        Assert.Null(s.GetMessage());
    }

    [Theory]
    [InlineData(0, new byte[0])]                      // empty body
    [InlineData(65532, new byte[0])]                  // larger than the buffer holds after the head
    [InlineData(3, new byte[] { (byte)MsgDef.GCRecharge, 0, 0, 0xD2, 4, 0, 0 })]  // shorter than the GCRecharge it carries
    [InlineData(3, new byte[] { 0xFF, 0x7F, 0 })]     // a protocol id no message is registered for
    public void FrameWhoseSizeOrIdDoesNotMatchIsRejected(int size, byte[] body)
    {
        bool ok;
        Session s = Receive(out ok, Frame(size, body));

        Assert.False(ok);
        Assert.Equal(SessionState.MsgError, s.State);
    }

    [Fact]
    public void GameSessionWritesIdBodyLengthAndPlayerHeadBeforeEachBody()
    {
        CSReqEnter enter = new CSReqEnter { Version = 10001, Platform = 5, AccountID = 0x1122334455667788UL, BillingKey = 99 };
        CGHeartbeat beat = new CGHeartbeat { MsgNum = 3, MsgServerTime = 1234 };
        BinaryReader r = Sent(new GameSession(), enter, beat);

        Assert.Equal((short)MsgDef.ReqEnter, r.ReadInt16());
        int length = r.ReadInt32();
        // The 13 bytes are the heartbeat's head below: player 4, session 4, number 1 and time 4.
        Assert.Equal(new byte[13], r.ReadBytes(13));     // entering: no player, session, number or time yet
        long bodyStart = r.BaseStream.Position;
        Assert.Equal(10001u, r.ReadUInt32());
        Assert.Equal(5, r.ReadByte());
        Assert.Equal(0x1122334455667788UL, r.ReadUInt64());
        Assert.Equal(99u, r.ReadUInt32());
        // The device model is a length byte counting bytes, then UTF-16 text.
        Assert.Equal(Game.DeviceModel, Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte())));
        // The length counts only the body after the head, not the 13 head bytes.
        Assert.Equal(length, r.BaseStream.Position - bodyStart);

        Assert.Equal((short)MsgDef.CGHeartbeat, r.ReadInt16());
        // A heartbeat has an empty body; its number and time travel in the head.
        Assert.Equal(0, r.ReadInt32());
        Assert.Equal(Player.PlayerBase.muGUID, r.ReadUInt32());
        Assert.Equal(Player.PlayerBase.muGameSessionID, r.ReadUInt32());
        Assert.Equal(3, r.ReadByte());
        Assert.Equal(1234u, r.ReadUInt32());
        Assert.Equal(r.BaseStream.Length, r.BaseStream.Position);
    }

    [Fact]
    public void BillingSessionWritesIdAndBodyLengthBeforeBody()
    {
        CBReqAuth auth = new CBReqAuth { LoginType = CBReqAuth.ReqType.XHCQRU_LOGIN, UID = Encoding.UTF8.GetBytes("guest1"), DeviceID = Encoding.UTF8.GetBytes("dev") };
        BinaryReader r = Sent(new BillingSession(), auth);

        Assert.Equal(2, r.ReadInt16());
        // Type byte 1, "guest1" with its length byte 7, "dev" with its length byte 4; no player
        // head comes before it.
        Assert.Equal(1 + 7 + 4, r.ReadInt32());
        Assert.Equal((byte)CBReqAuth.ReqType.XHCQRU_LOGIN, r.ReadByte());
        Assert.Equal("guest1", Encoding.UTF8.GetString(r.ReadBytes(r.ReadByte())));
        Assert.Equal("dev", Encoding.UTF8.GetString(r.ReadBytes(r.ReadByte())));
        Assert.Equal(r.BaseStream.Length, r.BaseStream.Position);
    }
}
