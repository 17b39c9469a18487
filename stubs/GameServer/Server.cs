// Stands in for the game's server: an in-memory HTTP server on loopback that answers the client's
// calls in MessagePack with the client's own options, keeps users, tokens and worlds, and serves
// pictures, /ping and /.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using API;
using MessagePack;

namespace GameServer
{
    public partial class Server
    {
        public static readonly MessagePackSerializerOptions Options = MessagePackSerializerOptions.Standard
            .WithResolver(Base.resolver).WithCompression(MessagePackCompression.Lz4BlockArray);

        /// <summary>Held while a request is answered; a test that changes state while calls run takes it too.</summary>
        public readonly object Sync = new object();

        // What the client is told at start-up.
        public string AppId = "1";
        public int AvailableVersion = 1, MinimumWorkingVersion = 1;
        public string InfoMessage, InfoUrl, MaintenanceMessage;
        public string[] Hints = { "با انجام کارهای مختلف در هر ساختمان، زندگی شخصیت خود را بسازید.", "هر سال زندگی امتیاز شما را بالا می‌برد." };

        // Reachability: ApiDown fails /ping and every call; InternetDown fails everything, "/" too.
        public bool ApiDown, InternetDown;
        public HashSet<string> MissingPictures = new HashSet<string>();
        /// <summary>A command whose answer comes back as a byte that is not MessagePack (a broken answer).</summary>
        public string Garbled;

        public TimeSpan TokenLifetime = TimeSpan.FromHours(1);
        public TimeSpan ChallengeLifetime = TimeSpan.FromMinutes(10);

        public readonly List<User> Users = new List<User>();
        public readonly Dictionary<string, World> Worlds = new Dictionary<string, World>();
        public readonly List<Order> Orders = new List<Order>();
        /// <summary>Names that count as taken besides the users' own.</summary>
        public readonly HashSet<string> ReservedNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>The path of every request, in order of arrival; each request makes a new list, so a reader never sees one change.</summary>
        public List<string> Received = new List<string>();
        public readonly List<string> Errors = new List<string>();

        readonly Dictionary<string, (string Device, int Answer, DateTime Expires)> challenges = new Dictionary<string, (string, int, DateTime)>();
        readonly Random rnd = new Random();
        HttpListener listener;
        static readonly byte[] None = Array.Empty<byte>();
        static readonly byte[] Png = BlankPng();

        public int Port { get; private set; }
        public string BaseUrl => "http://127.0.0.1:" + Port;

        public void Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            var l = listener;
            Task.Run(async () =>
            {
                while (l.IsListening)
                {
                    HttpListenerContext c;
                    try { c = await l.GetContextAsync(); } catch { return; }
                    _ = Task.Run(() => Handle(c));
                }
            });
        }

        public void Stop()
        {
            try { listener?.Stop(); listener?.Close(); } catch { }
            listener = null;
        }

        void Handle(HttpListenerContext c)
        {
            try
            {
                var ms = new MemoryStream();
                c.Request.InputStream.CopyTo(ms);
                var path = c.Request.Url.AbsolutePath.Trim('/');
                int status; byte[] body;
                lock (Sync)
                {
                    Received = new List<string>(Received) { path };
                    (status, body) = Answer(path, ms.ToArray(), c.Request.Headers, c.Response);
                    if (path == Garbled && status == 200) body = new byte[] { 0xC1 };
                }
                c.Response.StatusCode = status;
                c.Response.ContentLength64 = body.Length;
                c.Response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception e) { lock (Sync) Errors.Add(e.ToString()); }
            finally { try { c.Response.Close(); } catch { } }
        }

        (int, byte[]) Answer(string path, byte[] body, NameValueCollection h, HttpListenerResponse r)
        {
            if (InternetDown) return (503, None);
            if (path == "") return (200, None);
            if (path.EndsWith(".png")) return MissingPictures.Contains(path.Substring(0, path.Length - 4)) ? (404, None) : (200, Png);
            if (ApiDown) return (503, None);
            if (path == "ping") return (200, None);
            if (h["AID"] != AppId) return (400, None);
            try { return Command(path, body, h, r); }
            catch (Failure f) { return (f.Status, None); }
            catch (MessagePackSerializationException) { return (400, None); }
            catch (Exception e) { Errors.Add(path + ": " + e); return (500, None); }
        }

        class Failure : Exception { public int Status; }
        static Exception Fail(int status) => new Failure { Status = status };
        static T Read<T>(byte[] body) => MessagePackSerializer.Deserialize<T>(body, Options);
        static (int, byte[]) Ok<T>(T value) => (200, MessagePackSerializer.Serialize(value, Options));
        static readonly (int, byte[]) Done = (200, None);

        // ---- users and tokens ----

        public User FindUser(string deviceId) => Users.FirstOrDefault(u => u.DeviceId == deviceId);

        public User AddUser(string deviceId)
        {
            int n = Users.Count + 1;
            var u = new User
            {
                DeviceId = deviceId, Id = "u" + n, Username = "بازیکن" + (1000 + n), Avatar = ProfileAvatars[0].Avatar, Color = -1,
                TestGroup = (short)(n % 2), NextRefill = DateTime.UtcNow.AddMinutes(Settings.ElixirRefillIntervalMinute), NextWheel = DateTime.UtcNow,
            };
            do u.OwnRefCode = rnd.Next(100000000, 999000000); while (Users.Any(x => x.OwnRefCode == u.OwnRefCode));
            foreach (var (t, q) in StartItems) u.Items[t] = q;
            Users.Add(u);
            return u;
        }

        void NewToken(User u)
        {
            u.TemporaryToken = Guid.NewGuid().ToString("N");
            u.TokenExpires = DateTime.UtcNow.Add(TokenLifetime);
        }

        User Authorise(NameValueCollection h, HttpListenerResponse r)
        {
            var u = FindUser(h["CID"]) ?? throw Fail(401);
            if (u.TemporaryToken == null || h["TID"] != u.TemporaryToken || DateTime.UtcNow >= u.TokenExpires)
            {
                r.AddHeader("REFRESHTOKEN", "1");
                throw Fail(401);
            }
            if (u.TokenExpires - DateTime.UtcNow < TimeSpan.FromMinutes(10)) r.AddHeader("REFRESHTOKEN", "1");
            return u;
        }

        /// <summary>Makes a challenge whose answer is the sum of two numbers written as letters at fixed places.</summary>
        ApiRequestRegisterChallengeResponse Challenge(string device)
        {
            int n1 = rnd.Next(10000, 100000), n2 = rnd.Next(100, 1000);
            var q = new char[12];
            for (int i = 8; i < q.Length; i++) q[i] = (char)('A' + rnd.Next(26));
            q[0] = (char)('K' + n1 % 10); q[3] = (char)('I' + n1 / 10 % 10); q[5] = (char)('B' + n1 / 100 % 10);
            q[2] = (char)('J' + n1 / 1000 % 10); q[4] = (char)('M' + n1 / 10000);
            q[7] = (char)('P' + n2 % 10); q[1] = (char)('E' + n2 / 10 % 10); q[6] = (char)('O' + n2 / 100);
            var id = Guid.NewGuid().ToString("N");
            challenges[id] = (device, n1 + n2, DateTime.UtcNow.Add(ChallengeLifetime));
            return new ApiRequestRegisterChallengeResponse { ChallengeId = id, ChallengeQ = new string(q) };
        }

        ApiRegisterResponse Register(string device, ApiRegisterPayload p)
        {
            if (string.IsNullOrEmpty(device) || p.ChallengeId == null || !challenges.TryGetValue(p.ChallengeId, out var c)
                || c.Device != device || c.Expires < DateTime.UtcNow || p.ChallengeA != c.Answer.ToString())
                throw Fail(403);
            challenges.Remove(p.ChallengeId);
            var u = FindUser(device) ?? AddUser(device);
            u.Device = p.Device;
            u.Store = p.Store;
            u.PermanentToken = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
            NewToken(u);
            return new ApiRegisterResponse { PermanentToken = u.PermanentToken, TemporaryToken = u.TemporaryToken, TokenExpireTime = u.TokenExpires };
        }

        ApiRenewResponse Renew(string device, ApiRenewPayload p)
        {
            var u = FindUser(device) ?? throw Fail(401);
            if (u.PermanentToken == null || p.PermanentToken != u.PermanentToken) throw Fail(403);
            NewToken(u);
            return new ApiRenewResponse { TemporaryToken = u.TemporaryToken, TokenExpireTime = u.TokenExpires };
        }

        // ---- a blank 2x2 white PNG for every picture ----

        static byte[] BlankPng()
        {
            var s = new MemoryStream();
            s.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(s, "IHDR", new byte[] { 0, 0, 0, 2, 0, 0, 0, 2, 8, 6, 0, 0, 0 });
            var raw = new byte[2 * 9];
            for (int i = 0; i < raw.Length; i++) raw[i] = (byte)(i % 9 == 0 ? 0 : 255);
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw);
            Chunk(s, "IDAT", z.ToArray());
            Chunk(s, "IEND", None);
            return s.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var t = Encoding.ASCII.GetBytes(type);
            s.Write(Be((uint)data.Length));
            s.Write(t);
            s.Write(data);
            s.Write(Be(~Crc(data, Crc(t, 0xFFFFFFFF))));
        }

        static byte[] Be(uint v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        static uint Crc(byte[] b, uint c)
        {
            foreach (var x in b)
            {
                c ^= x;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            return c;
        }
    }
}
