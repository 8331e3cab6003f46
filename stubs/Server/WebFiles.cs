// Part of the plain stand-in for the game's servers: the web files the game fetches over HTTP.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace StandInServer
{
    /// <summary>
    /// A tiny HTTP responder for GET: files from the www folder (CheckVersion.txt, 10001/Version.txt, the
    /// notice and activity files), and, made here because they name this server's ports, 10001/ServerList.txt
    /// and 10001/ServerNoticeList.txt; 10001/ServerCloseNotice.txt only when the CloseNotice setting is given.
    /// </summary>
    class WebFiles
    {
        readonly Servers mServers;
        readonly string mRoot;

        public WebFiles(Servers servers)
        {
            mServers = servers;
            mRoot = Path.GetFullPath(servers.Settings.WwwPath) + Path.DirectorySeparatorChar;
        }

        string VersionDir { get { return "/" + GameConfig.VersionCode + "/"; } }

        /// <summary>
        /// LoginGameState.GetServerInfo: one line per server, "id state name gameHost gamePort billingHost
        /// billingPort serverid"; state 1 is Idle. Two servers (both this one), so that there is a choice.
        /// </summary>
        string ServerList()
        {
            return "1 1 Local " + Servers.Host + " " + mServers.GamePort + " " + Servers.Host + " " + mServers.BillingPort + " 1\r\n"
                + "2 1 Local2 " + Servers.Host + " " + mServers.GamePort + " " + Servers.Host + " " + mServers.BillingPort + " 1\r\n";
        }

        /// <summary>
        /// NoticeUrlListField, read by Table.LoadFormContent (CRLF lines, the first skipped): serverid, notice
        /// url, activity url, then 15 notice parameter columns ('|' lists).
        /// </summary>
        string ServerNoticeList()
        {
            string dir = mServers.Url + GameConfig.VersionCode + "/";
            return "ServerID\tNoticeUrl\tActivityUrl" + new string('\t', 15) + "\r\n"
                + "1\t" + dir + "Notice.txt\t" + dir + "Activity.txt" + new string('\t', 15) + "\r\n";
        }

        public void Serve(NetworkStream stream)
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            string request = reader.ReadLine();
            for (string h = reader.ReadLine(); !string.IsNullOrEmpty(h); h = reader.ReadLine()) { }
            string[] parts = request == null ? new string[0] : request.Split(' ');
            if (parts.Length < 2) return;
            string path = Uri.UnescapeDataString(parts[1].Split('?')[0]);

            byte[] body = null;
            if (parts[0] == "GET")
            {
                if (path == VersionDir + "ServerList.txt") body = Encoding.UTF8.GetBytes(ServerList());
                else if (path == VersionDir + "ServerNoticeList.txt") body = Encoding.UTF8.GetBytes(ServerNoticeList());
                else if (path == VersionDir + "ServerCloseNotice.txt")
                    body = mServers.Settings.CloseNotice == null ? null : Encoding.UTF8.GetBytes(mServers.Settings.CloseNotice);
                else
                {
                    string file = Path.GetFullPath(Path.Combine(mRoot, path.TrimStart('/')));
                    if (file.StartsWith(mRoot, StringComparison.Ordinal) && File.Exists(file)) body = File.ReadAllBytes(file);
                }
            }
            string status = body != null ? "200 OK" : "404 Not Found";
            body = body ?? new byte[0];
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: "
                + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(body, 0, body.Length);
        }
    }
}
