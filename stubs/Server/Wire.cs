// Part of the plain stand-in for the game's servers: the game's own Session, turned round to read a request and write a reply.
using System;

namespace StandInServer
{
    /// <summary>
    /// One request: its body is popped with the game's Session.PopRecvBuffer overloads, and the reply is
    /// pushed with its PushSendBuffer overloads, as one frame the client's Session.Recv reads: an int body
    /// size, then each message as a short id and its fields.
    /// </summary>
    public class Wire : Session
    {
        public short Id;
        public uint Guid, SessionId, Time;
        public byte Num;
        public int Count;

        public Wire(short id, byte[] body, int length)
        {
            Id = id;
            Array.Copy(body, mRecvBuffer, length);
            mRecvOffset = 0;
            mSendOffset = Message.RecvHeadSize;
        }

        /// <summary>Starts the next message of the reply; its fields follow.</summary>
        public Wire Msg(MsgDef id)
        {
            PushSendBuffer((short)id);
            Count++;
            return this;
        }

        /// <summary>The reply frame; GCEmptyMsg where the handler wrote nothing.</summary>
        public byte[] Frame()
        {
            if (Count == 0)
                Msg(MsgDef.GCEmptyMsg);
            int end = mSendOffset;
            mSendOffset = 0;
            PushSendBuffer(end - Message.RecvHeadSize);
            mSendOffset = end;
            byte[] frame = new byte[end];
            Array.Copy(mSendBuffer, frame, end);
            return frame;
        }

        public byte PopByte() { byte v; PopRecvBuffer(out v); return v; }
        public ushort PopUShort() { ushort v; PopRecvBuffer(out v); return v; }
        public uint PopUInt() { uint v; PopRecvBuffer(out v); return v; }
        public ulong PopULong() { ulong v; PopRecvBuffer(out v); return v; }
        public string PopString() { string v; PopRecvBuffer(out v); return v; }
        /// <summary>A byte[] field (1-byte length) read as UTF-8 text; empty where none was sent.</summary>
        public string PopBytesText()
        {
            byte[] v;
            PopRecvBuffer(out v);
            return v == null ? string.Empty : System.Text.Encoding.UTF8.GetString(v);
        }
    }
}
