// Part of the plain stand-in for the game's servers: the billing server, which signs accounts in and registers them.
using System;
using System.Text;

namespace StandInServer
{
    /// <summary>
    /// Answers CBReqAuth with BCRetAuth, CBRetAccountReg with BCRetAccountReg and CBReqAccountModify with
    /// BCRetAccountModify. Passwords arrive as MD5Password.Generate bytes and are kept as that text.
    /// </summary>
    class Billing
    {
        readonly Servers mServers;
        readonly Random mRandom = new Random();
        Store Store { get { return mServers.Store; } }

        public Billing(Servers servers) { mServers = servers; }

        public byte[] Handle(Wire w)
        {
            switch ((MsgDef)w.Id)
            {
                case MsgDef.CBReqAuth: Auth(w); break;
                case MsgDef.CBReqAccountReg: Register(w); break;
                case MsgDef.CBReqAccountModify: Modify(w); break;
                default: Console.Error.WriteLine("billing: no handler for message " + w.Id); break;
            }
            return w.Frame();
        }

        Account Create(string name, string password)
        {
            var a = new Account { Id = Store.NextAccountId++, Name = name, Password = password };
            Store.Accounts.Add(a);
            return a;
        }

        uint NewKey(Account a)
        {
            a.Key = (uint)mRandom.Next(1, int.MaxValue);
            Store.Save();
            return a.Key;
        }

        /// <summary>CBReqAuth.ToBuffer: the login type, its fields, then the device id.</summary>
        void Auth(Wire w)
        {
            var type = (CBReqAuth.ReqType)w.PopByte();
            w.Msg(MsgDef.BCRetAuth);
            switch (type)
            {
                case CBReqAuth.ReqType.ANONYMOUSS_LOGIN:
                case CBReqAuth.ReqType.IOS_ANONYMOUSS_LOGIN:
                {
                    string device = w.PopBytesText();
                    Account a = Store.Accounts.Find(x => x.GuestDevice == device);
                    string plain = "guest" + mRandom.Next(100000, 999999);
                    if (a == null)
                    {
                        a = Create("guest" + Store.NextAccountId, null);
                        a.GuestDevice = device;
                    }
                    a.Password = Encoding.UTF8.GetString(MD5Password.Generate(plain));
                    w.PushSendBuffer((byte)BCRetAuth.RetType.ANONYMOUS_SUCCESS);
                    w.PushSendBuffer(NewKey(a));
                    w.PushSendBuffer(a.Name);
                    w.PushSendBuffer(plain);
                    w.PushSendBuffer(a.Id);
                    return;
                }
                case CBReqAuth.ReqType.USER_AUTH_LOGIN:
                case CBReqAuth.ReqType.IOS_USER_AUTH_LOGIN:
                {
                    string name = w.PopString();
                    string password = w.PopBytesText();
                    byte entry = w.PopByte();
                    Account a = Store.AccountByName(name);
                    if (a == null || a.Password == null)
                        w.PushSendBuffer((byte)BCRetAuth.RetType.RET_NOUSER);
                    else if (a.Password != password)
                        w.PushSendBuffer((byte)BCRetAuth.RetType.PASSWORD_ERROR);
                    else
                        AuthSuccess(w, a, entry);
                    return;
                }
                default:
                {
                    // Platform logins (QIHOO, Mi, XHCQRU): the platform's user id names the account.
                    string uid = type == CBReqAuth.ReqType.QIHOO_LOGIN || type == CBReqAuth.ReqType.Mi_LOGIN
                        || type == CBReqAuth.ReqType.XHCQRU_LOGIN ? w.PopBytesText() : string.Empty;
                    if (uid.Length == 0)
                    {
                        w.PushSendBuffer((byte)BCRetAuth.RetType.RET_NOUSER);
                        return;
                    }
                    string name = "@" + type + ":" + uid;
                    AuthSuccess(w, Store.AccountByName(name) ?? Create(name, null), 1);
                    return;
                }
            }
        }

        void AuthSuccess(Wire w, Account a, byte entry)
        {
            w.PushSendBuffer((byte)BCRetAuth.RetType.USER_AUTH_SUCCESS);
            w.PushSendBuffer(NewKey(a));
            w.PushSendBuffer(a.Id);
            w.PushSendBuffer(entry);
        }

        /// <summary>CBRetAccountReg.ToBuffer: account, password, email.</summary>
        void Register(Wire w)
        {
            string name = w.PopString();
            string password = w.PopBytesText();
            string email = w.PopString();
            w.Msg(MsgDef.BCRetAccountReg);
            if (name.Length == 0 || password.Length == 0)
                w.PushSendBuffer((byte)BCRetAccountReg.RetType.RET_ERROR);
            else if (Store.AccountByName(name) != null)
                w.PushSendBuffer((byte)BCRetAccountReg.RetType.RET_DUPLICATE);
            else
            {
                Create(name, password).Email = email;
                Store.Save();
                w.PushSendBuffer((byte)BCRetAccountReg.RetType.RET_SUCCESS);
            }
        }

        /// <summary>
        /// CBReqAccountModify.ToBuffer: type, new account, new password, old account, old password, and for a
        /// bind the email. A bind gives the (guest) old account the new name and password; a password change
        /// needs the old password.
        /// </summary>
        void Modify(Wire w)
        {
            var type = (CBReqAccountModify.ReqType)w.PopByte();
            string newName = w.PopString();
            string newPassword = w.PopBytesText();
            string oldName = w.PopString();
            string oldPassword = w.PopBytesText();
            string email = type == CBReqAccountModify.ReqType.REQ_AccountBind ? w.PopString() : null;

            Account a = Store.AccountByName(oldName);
            BCRetAccountModify.RetTypeInfo info;
            if (a == null || a.Password == null)
                info = BCRetAccountModify.RetTypeInfo.RET_ERROR_ACCOUNT;
            else if (a.Password != oldPassword || newPassword.Length == 0)
                info = BCRetAccountModify.RetTypeInfo.RET_ERROR;
            else if (type == CBReqAccountModify.ReqType.REQ_AccountBind && newName != oldName && Store.AccountByName(newName) != null)
                info = BCRetAccountModify.RetTypeInfo.RET_DUPLICATE_ACCOUNT;
            else
            {
                if (type == CBReqAccountModify.ReqType.REQ_AccountBind)
                {
                    a.Name = newName;
                    a.Email = email;
                    a.GuestDevice = null;
                }
                a.Password = newPassword;
                Store.Save();
                info = BCRetAccountModify.RetTypeInfo.RET_SUCCESS;
            }
            w.Msg(MsgDef.BCRetAccountModify);
            w.PushSendBuffer((byte)(type == CBReqAccountModify.ReqType.REQ_AccountBind
                ? BCRetAccountModify.RetType.RET_ACCOUNTBIND : BCRetAccountModify.RetType.RET_PASSWORDMODIFY));
            w.PushSendBuffer((byte)info);
        }
    }
}
