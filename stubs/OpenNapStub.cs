// Stand-in for an OpenNap-protocol server (no registry serves one). It is not the real server:
// it keeps the logged-in users, their channels and shared files in memory and answers only the
// messages the MineLia client sends, from that state.
// Start: mono OpenNapStub.exe <port> [channel ...]   (listens on 127.0.0.1)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace OpenNapStub
{
    public class NapServer
    {
        static readonly Encoding SJIS = Encoding.GetEncoding("Shift_JIS");

        class SharedFile
        {
            public string path, md5, size, bitrate, freq, time;
        }

        class Channel
        {
            public string name, topic;
            public List<Client> members = new List<Client>();
        }

        class Client
        {
            public TcpClient tcp;
            public NetworkStream stream;
            public string nick, dataport = "0", link = "0", clientName = "";
            public uint ip;
            public DateTime loginTime;
            public int downloads, uploads;
            public List<SharedFile> files = new List<SharedFile>();
        }

        readonly object stateLock = new object();
        readonly Dictionary<string, Client> users = new Dictionary<string, Client>();
        readonly List<Channel> channels = new List<Channel>();
        TcpListener listener;

        public NapServer(int port, IEnumerable<string> channelNames)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            foreach (string name in channelNames) openChannel(name);
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public static void Main(string[] args)
        {
            var server = new NapServer(args.Length > 0 ? int.Parse(args[0]) : 8888, args.Skip(1));
            server.Start();
            Console.WriteLine("OpenNap stand-in listening on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            var t = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var c = new Client { tcp = listener.AcceptTcpClient() };
                        c.stream = c.tcp.GetStream();
                        c.ip = BitConverter.ToUInt32(((IPEndPoint)c.tcp.Client.RemoteEndPoint).Address.GetAddressBytes(), 0);
                        var r = new Thread(() => readLoop(c));
                        r.IsBackground = true;
                        r.Start();
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            });
            t.IsBackground = true;
            t.Start();
        }

        public void Stop()
        {
            listener.Stop();
            lock (stateLock)
            {
                foreach (Client c in users.Values.ToList()) c.tcp.Close();
            }
        }

        Channel openChannel(string name)
        {
            var ch = channels.FirstOrDefault(x => x.name == name);
            if (ch == null)
            {
                ch = new Channel { name = name, topic = "Welcome to " + name };
                channels.Add(ch);
            }
            return ch;
        }

        void readLoop(Client c)
        {
            try
            {
                byte[] head = new byte[4];
                while (readFully(c.stream, head))
                {
                    int len = head[0] | (head[1] << 8);
                    int type = head[2] | (head[3] << 8);
                    byte[] body = new byte[len];
                    if (!readFully(c.stream, body)) break;
                    lock (stateLock)
                    {
                        if (!handle(c, type, SJIS.GetString(body))) break;
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            lock (stateLock)
            {
                dropUser(c);
            }
            c.tcp.Close();
        }

        static bool readFully(Stream s, byte[] buf)
        {
            int pos = 0;
            while (pos < buf.Length)
            {
                int n = s.Read(buf, pos, buf.Length - pos);
                if (n <= 0) return false;
                pos += n;
            }
            return true;
        }

        void send(Client c, int type, string body)
        {
            byte[] b = SJIS.GetBytes(body);
            byte[] frame = new byte[4 + b.Length];
            frame[0] = (byte)b.Length;
            frame[1] = (byte)(b.Length >> 8);
            frame[2] = (byte)type;
            frame[3] = (byte)(type >> 8);
            Array.Copy(b, 0, frame, 4, b.Length);
            try
            {
                lock (c) { c.stream.Write(frame, 0, frame.Length); }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
        }

        /// <summary>Splits on spaces; a field in double quotes may hold spaces.</summary>
        static List<string> fields(string s)
        {
            var list = new List<string>();
            foreach (Match m in Regex.Matches(s, "\"([^\"]*)\"|(\\S+)"))
            {
                list.Add(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
            }
            return list;
        }

        /// <summary>First word, and the rest of the line as it is.</summary>
        static string[] firstAndRest(string s)
        {
            int i = s.IndexOf(' ');
            return i < 0 ? new[] { s, "" } : new[] { s.Substring(0, i), s.Substring(i + 1) };
        }

        Client online(string nick)
        {
            Client c;
            return nick != null && users.TryGetValue(nick, out c) ? c : null;
        }

        string member(Channel ch, Client u)
        {
            return ch.name + " " + u.nick + " " + u.files.Count + " " + u.link;
        }

        static string fileFields(SharedFile f)
        {
            return "\"" + f.path + "\" " + f.md5 + " " + f.size + " " + f.bitrate + " " + f.freq + " " + f.time;
        }

        /// <summary>Handles one message; false closes the connection.</summary>
        bool handle(Client c, int type, string msg)
        {
            List<string> f = fields(msg);
            if (c.nick == null)
            {
                if (type != 2) return true;
                // The password field f[1] is never read, so any nickname not already online logs
                // in. An OpenNap server checks the password of a registered nickname.
                if (f.Count < 1 || online(f[0]) != null)
                {
                    send(c, 0, "Invalid nickname or already logged in: " + (f.Count > 0 ? f[0] : ""));
                    return false;
                }
                c.nick = f[0];
                c.dataport = f.Count > 2 ? f[2] : "0";
                c.clientName = f.Count > 3 ? f[3] : "";
                c.link = f.Count > 4 ? f[4] : "0";
                c.loginTime = DateTime.Now;
                users.Add(c.nick, c);
                send(c, 3, c.nick + "@localhost");
                send(c, 621, "OpenNap stand-in server");
                send(c, 621, "users online: " + users.Count + ", channels: " + channels.Count);
                return true;
            }

            switch (type)
            {
                case 617:
                    foreach (Channel ch in channels)
                    {
                        send(c, 618, ch.name + " " + ch.members.Count + " " + ch.topic);
                    }
                    send(c, 617, "");
                    break;
                case 400:
                    {
                        Channel ch = openChannel(msg.Trim());
                        if (ch.members.Contains(c)) break;
                        ch.members.Add(c);
                        send(c, 405, ch.name);
                        foreach (Client u in ch.members) send(c, 408, member(ch, u));
                        send(c, 409, ch.name);
                        send(c, 410, ch.name + " " + ch.topic);
                        foreach (Client u in ch.members.Where(u => u != c)) send(u, 406, member(ch, c));
                        break;
                    }
                case 401:
                    {
                        Channel ch = channels.FirstOrDefault(x => x.name == msg.Trim());
                        if (ch != null && ch.members.Contains(c))
                        {
                            send(c, 401, ch.name);
                            part(ch, c);
                        }
                        break;
                    }
                case 402:
                    {
                        string[] p = firstAndRest(msg);
                        Channel ch = channels.FirstOrDefault(x => x.name == p[0]);
                        if (ch == null || !ch.members.Contains(c))
                        {
                            send(c, 404, "You are not on channel " + p[0]);
                            break;
                        }
                        foreach (Client u in ch.members) send(u, 403, ch.name + " " + c.nick + " " + p[1]);
                        break;
                    }
                case 205:
                    {
                        string[] p = firstAndRest(msg);
                        Client to = online(p[0]);
                        if (to == null) send(c, 404, "User " + p[0] + " is not currently online");
                        else send(to, 205, c.nick + " " + p[1]);
                        break;
                    }
                case 603:
                    {
                        Client u = online(msg.Trim());
                        if (u == null)
                        {
                            send(c, 404, "User " + msg.Trim() + " is not currently online");
                            break;
                        }
                        string chs = string.Join(" ", channels.Where(ch => ch.members.Contains(u)).Select(ch => ch.name));
                        // This stub always reports level "User" and status "Active". An OpenNap
                        // server reports the user's actual level and state.
                        send(c, 604, u.nick + " \"User\" " + (int)(DateTime.Now - u.loginTime).TotalSeconds + " \"" + chs + "\" \"Active\" "
                            + u.files.Count + " " + u.downloads + " " + u.uploads + " " + u.link + " \"" + u.clientName + "\"");
                        break;
                    }
                case 100:
                    if (f.Count >= 6) c.files.Add(new SharedFile { path = f[0], md5 = f[1], size = f[2], bitrate = f[3], freq = f[4], time = f[5] });
                    break;
                case 870:
                    for (int i = 1; i + 5 < f.Count; i += 6)
                    {
                        c.files.Add(new SharedFile { path = f[0] + f[i], md5 = f[i + 1], size = f[i + 2], bitrate = f[i + 3], freq = f[i + 4], time = f[i + 5] });
                    }
                    break;
                case 102:
                    c.files.RemoveAll(x => f.Count > 0 && x.path == f[0]);
                    break;
                case 110:
                    c.files.Clear();
                    break;
                case 200:
                    {
                        var words = new List<string>();
                        // Only FILENAME CONTAINS terms are used here. Other search terms such as
                        // MAX_RESULTS or LINESPEED are ignored, whereas an OpenNap server applies
                        // them.
                        foreach (Match m in Regex.Matches(msg, "FILENAME CONTAINS \"([^\"]*)\"", RegexOptions.IgnoreCase))
                        {
                            words.AddRange(m.Groups[1].Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                        }
                        foreach (Client u in users.Values.Where(u => u != c))
                        {
                            foreach (SharedFile sf in u.files.Where(sf => words.All(w => sf.path.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0)))
                            {
                                send(c, 201, fileFields(sf) + " " + u.nick + " " + u.ip + " " + u.link);
                            }
                        }
                        send(c, 202, "");
                        break;
                    }
                case 211:
                    {
                        Client u = online(msg.Trim());
                        if (u != null)
                        {
                            foreach (SharedFile sf in u.files) send(c, 212, u.nick + " " + fileFields(sf));
                        }
                        send(c, 213, msg.Trim());
                        break;
                    }
                case 203:
                    {
                        Client up = online(f.Count > 0 ? f[0] : null);
                        if (up == null || f.Count < 2 || !up.files.Any(x => x.path == f[1]))
                        {
                            send(c, 404, "download request rejected: " + msg);
                            break;
                        }
                        send(up, 607, c.nick + " \"" + f[1] + "\" " + c.link);
                        break;
                    }
                case 608:
                    {
                        Client down = online(f.Count > 0 ? f[0] : null);
                        SharedFile sf = f.Count > 1 ? c.files.FirstOrDefault(x => x.path == f[1]) : null;
                        if (down != null && sf != null)
                        {
                            send(down, 204, c.nick + " " + c.ip + " " + c.dataport + " \"" + sf.path + "\" " + sf.md5 + " " + c.link);
                        }
                        break;
                    }
                case 619:
                    {
                        Client down = online(f.Count > 0 ? f[0] : null);
                        SharedFile sf = f.Count > 1 ? c.files.FirstOrDefault(x => x.path == f[1]) : null;
                        if (down != null && sf != null)
                        {
                            send(down, 620, c.nick + " \"" + sf.path + "\" " + sf.size + " " + (f.Count > 2 ? f[2] : "0"));
                        }
                        break;
                    }
                case 500:
                    {
                        Client up = online(f.Count > 0 ? f[0] : null);
                        SharedFile sf = up != null && f.Count > 1 ? up.files.FirstOrDefault(x => x.path == f[1]) : null;
                        if (sf == null)
                        {
                            send(c, 404, "alternate download request rejected: " + msg);
                            break;
                        }
                        send(up, 501, c.nick + " " + c.ip + " " + c.dataport + " \"" + sf.path + "\" " + sf.md5 + " " + c.link);
                        break;
                    }
                case 700:
                    c.link = msg.Trim();
                    break;
                case 703:
                    c.dataport = msg.Trim();
                    break;
                case 214:
                    {
                        long bytes = users.Values.SelectMany(u => u.files).Sum(x => { long n; return long.TryParse(x.size, out n) ? n : 0; });
                        send(c, 214, users.Count + " " + users.Values.Sum(u => u.files.Count) + " " + bytes / (1024 * 1024 * 1024));
                        break;
                    }
                case 218: c.downloads++; break;
                case 219: if (c.downloads > 0) c.downloads--; break;
                case 220: c.uploads++; break;
                case 221: if (c.uploads > 0) c.uploads--; break;
                case 752: break;
            }
            return true;
        }

        void part(Channel ch, Client c)
        {
            ch.members.Remove(c);
            foreach (Client u in ch.members) send(u, 407, member(ch, c));
        }

        void dropUser(Client c)
        {
            if (c.nick == null || online(c.nick) != c) return;
            foreach (Channel ch in channels.Where(ch => ch.members.Contains(c))) part(ch, c);
            c.files.Clear();
            users.Remove(c.nick);
        }
    }
}
