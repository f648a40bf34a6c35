// Stands in for the game's server: HTTP (demo.do form posts, level.lt binary posts) on 127.0.0.1:port, TCP on port+1
// and UDP on port+2, with the client's framing. Usable in-process: new Server().Start(port) ... Stop().
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    public class Server : IDisposable
    {
        private HttpListener http;
        private TcpListener tcp;
        private UdpClient udp;
        private readonly List<Thread> threads = new List<Thread>();
        private readonly List<TcpClient> tcpClients = new List<TcpClient>();
        private volatile bool running;

        public World World { get; private set; }
        public Commands Commands { get; private set; }
        public Patch Patch { get; } = new Patch();
        public int Port { get; private set; }
        public int TcpPort { get { return Port + 1; } }
        public int UdpPort { get { return Port + 2; } }
        public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }

        public Server() : this(Seed.Load(Seed.DefaultPath))
        {
        }

        public Server(Seed seed)
        {
            World = new World(seed);
            Commands = new Commands(World);
        }

        public void Start(int port)
        {
            Port = port;
            http = new HttpListener();
            http.Prefixes.Add(BaseUrl + "/");
            http.Start();
            tcp = new TcpListener(IPAddress.Loopback, TcpPort);
            tcp.Start();
            udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, UdpPort));
            running = true;
            StartThread(HttpLoop, "http");
            StartThread(TcpLoop, "tcp");
            StartThread(UdpLoop, "udp");
        }

        public void Stop()
        {
            running = false;
            try { http?.Stop(); http?.Close(); } catch (Exception) { }
            try { tcp?.Stop(); } catch (Exception) { }
            try { udp?.Close(); } catch (Exception) { }
            lock (tcpClients)
            {
                foreach (TcpClient c in tcpClients)
                    c.Close();
                tcpClients.Clear();
            }
            foreach (Thread t in threads)
                t.Join(2000);
            threads.Clear();
        }

        public void Dispose()
        {
            Stop();
        }

        // A loopback port nobody listens on (with the two after it free too), for tests.
        public static int FreePort()
        {
            for (int attempt = 0; attempt < 50; attempt++)
            {
                TcpListener l = new TcpListener(IPAddress.Loopback, 0);
                l.Start();
                int port = ((IPEndPoint)l.LocalEndpoint).Port;
                l.Stop();
                if (port < 65000 && IsFree(port + 1) && IsFree(port + 2))
                    return port;
            }
            throw new InvalidOperationException("no free port");
        }

        private static bool IsFree(int port)
        {
            try
            {
                TcpListener l = new TcpListener(IPAddress.Loopback, port);
                l.Start();
                l.Stop();
                using (UdpClient u = new UdpClient(new IPEndPoint(IPAddress.Loopback, port)))
                {
                }
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        private void StartThread(ThreadStart body, string name)
        {
            Thread t = new Thread(body) { IsBackground = true, Name = "GameServer " + name };
            threads.Add(t);
            t.Start();
        }

        #region HTTP

        private void HttpLoop()
        {
            while (running)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = http.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Serve(ctx);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("GameServer: " + e);
                    try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch (Exception) { }
                }
            }
        }

        private void Serve(HttpListenerContext ctx)
        {
            if (Patch.Serve(ctx, BaseUrl))
                return;
            byte[] body;
            using (MemoryStream ms = new MemoryStream())
            {
                ctx.Request.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            string path = ctx.Request.Url.AbsolutePath;
            List<Packet> reply;
            if (path.EndsWith("/demo.do"))
                reply = Commands.Handle(FormRequest(body));
            else if (path.EndsWith("/level.lt"))
                reply = Commands.Handle(BinaryRequest(body, 0, body.Length));
            else
            {
                ctx.Response.StatusCode = 404;
                ctx.Response.Close();
                return;
            }
            byte[] bytes = Packet.JoinHttp(reply);
            ctx.Response.StatusCode = 200;
            ctx.Response.ContentType = "application/octet-stream";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        // application/x-www-form-urlencoded body; actId is the command id.
        private Request FormRequest(byte[] body)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            string text = Encoding.UTF8.GetString(body);
            foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                string value = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
                form[key] = value;
            }
            short cmdId;
            string actId;
            form.TryGetValue("actId", out actId);
            short.TryParse(actId, out cmdId);
            return new Request { CmdId = cmdId, Form = form, BaseUrl = BaseUrl, TcpPort = TcpPort, UdpPort = UdpPort };
        }

        // A bare ByteMessage: s16 command id, then the payload.
        private Request BinaryRequest(byte[] data, int offset, int count)
        {
            byte[] b = new byte[count];
            Array.Copy(data, offset, b, 0, count);
            PacketReader reader = new PacketReader(b);
            short cmdId = reader.Remaining >= 2 ? reader.Short() : (short)0;
            return new Request { CmdId = cmdId, Body = reader, BaseUrl = BaseUrl, TcpPort = TcpPort, UdpPort = UdpPort };
        }

        #endregion

        #region TCP and UDP

        // Client frames: [i32 n = 2 + payload length][s16 cmd][payload]. Replies: [i32 n + 4][s16 cmd][payload].
        private void TcpLoop()
        {
            while (running)
            {
                TcpClient client;
                try
                {
                    client = tcp.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                lock (tcpClients)
                    tcpClients.Add(client);
                Thread t = new Thread(() => TcpSession(client)) { IsBackground = true, Name = "GameServer tcp session" };
                t.Start();
            }
        }

        private void TcpSession(TcpClient client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                byte[] head = new byte[4];
                while (running && ReadFully(stream, head, 4))
                {
                    int n = BitConverter.ToInt32(head, 0);
                    if (n < 2 || n > 1 << 20)
                        break;
                    byte[] frame = new byte[n];
                    if (!ReadFully(stream, frame, n))
                        break;
                    Request req = BinaryRequest(frame, 0, n);
                    req.Conn = client;
                    foreach (Packet p in SocketCommand(req))
                    {
                        byte[] b = p.ToSocket();
                        stream.Write(b, 0, b.Length);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                lock (tcpClients)
                    tcpClients.Remove(client);
                client.Close();
            }
        }

        private void UdpLoop()
        {
            while (running)
            {
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                byte[] data;
                try
                {
                    data = udp.Receive(ref from);
                }
                catch (Exception)
                {
                    return;
                }
                if (data.Length < 6)
                    continue;
                int n = BitConverter.ToInt32(data, 0);
                if (n < 2 || n > data.Length - 4)
                    continue;
                foreach (Packet p in SocketCommand(BinaryRequest(data, 4, n)))
                {
                    byte[] b = p.ToSocket();
                    try { udp.Send(b, b.Length, from); } catch (Exception) { }
                }
            }
        }

        // Socket commands: the server time (7012) and the socket heartbeat (9997, no reply); any other command the
        // stand-in does not serve yet gets the failed reply with its id, which closes the client's loading overlay.
        private List<Packet> SocketCommand(Request r)
        {
            if (r.CmdId == 7012)
                return new List<Packet> { new Packet(7012, new PacketWriter().Long(World.NowMs())) };
            if (r.CmdId == 9997 || r.CmdId == 7014)
                return new List<Packet>();
            if (Commands.Knows(r.CmdId))
                return Commands.Handle(r);
            return new List<Packet> { new Packet(r.CmdId, new PacketWriter().Byte(0)) };
        }

        private static bool ReadFully(Stream s, byte[] buf, int n)
        {
            int got = 0;
            while (got < n)
            {
                int k = s.Read(buf, got, n - got);
                if (k <= 0)
                    return false;
                got += k;
            }
            return true;
        }

        #endregion
    }
}
