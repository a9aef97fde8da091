// Stand-in for the game's own HTTP server (HTTPClient's /api/* calls): an HttpListener on 127.0.0.1 keeping its data in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace GameServer
{
    public static class GameServerStub
    {
        /// <summary>The secret HTTPClient signs with: _signature is md5(token + ":" + secret) in hex.</summary>
        public const string SignatureSecret = "SIGNATURE_SECRET_PLACEHOLDER";

        /// <summary>A path (like "/api/register") that the host makes answer 500, to reach the callers' error paths.</summary>
        public static string FailPath;

        private static readonly object sync = new object();
        private static HttpListener listener;
        private static string baseUrl;
        private static readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
        private static readonly HashSet<string> registered = new HashSet<string>();
        private static readonly Dictionary<string, Dictionary<string, string>> profiles = new Dictionary<string, Dictionary<string, string>>();
        private static readonly Dictionary<string, string> saves = new Dictionary<string, string>();
        private static readonly List<Dictionary<string, object>> highscores = new List<Dictionary<string, object>>();
        private static readonly List<Dictionary<string, object>> assets = new List<Dictionary<string, object>>();

        /// <summary>Starts the server once, on a free port; answers its base URL.</summary>
        public static string Start()
        {
            lock (sync)
            {
                if (listener == null)
                {
                    var probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    baseUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();
                    listener = new HttpListener();
                    listener.Prefixes.Add(baseUrl + "/");
                    listener.Start();
                    new Thread(() =>
                    {
                        while (true)
                        {
                            HttpListenerContext context = listener.GetContext();
                            ThreadPool.QueueUserWorkItem(_ => Answer(context));
                        }
                    }) { IsBackground = true }.Start();
                }
                return baseUrl;
            }
        }

        /// <summary>Forgets tokens, users, profiles, saves, highscores and assets.</summary>
        public static void Reset()
        {
            lock (sync)
            {
                tokens.Clear();
                registered.Clear();
                profiles.Clear();
                saves.Clear();
                highscores.Clear();
                assets.Clear();
                FailPath = null;
            }
        }

        /// <summary>Adds a downloadable asset to the list; the assets call filters on its tags (platform names).</summary>
        public static void AddAsset(string name, string url, params string[] tags)
        {
            lock (sync)
            {
                assets.Add(new Dictionary<string, object> { { "name", name }, { "url", url }, { "tags", tags } });
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            int status = 200;
            object body;
            try
            {
                NameValueCollection form;
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    form = HttpUtility.ParseQueryString(reader.ReadToEnd());
                }
                form.Add(HttpUtility.ParseQueryString(context.Request.Url.Query));
                lock (sync)
                {
                    body = Handle(context.Request.Url.AbsolutePath, form);
                }
            }
            catch (Exception e)
            {
                status = e is Refusal refusal ? refusal.Status : 500;
                body = new Dictionary<string, object> { { "error", e.Message } };
            }
            byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(body));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static object Handle(string path, NameValueCollection form)
        {
            string uid = form["uid"];
            if (path == FailPath)
            {
                throw new Refusal(500, "server error");
            }
            if (string.IsNullOrEmpty(uid))
            {
                throw new Refusal(400, "no uid");
            }
            if (path == "/api/token")
            {
                if (!tokens.TryGetValue(uid, out string issued))
                {
                    tokens[uid] = issued = Guid.NewGuid().ToString("N");
                }
                return new Dictionary<string, object> { { "token", issued } };
            }
            if (!tokens.TryGetValue(uid, out string token) || form["_token"] != token
                || !string.Equals(form["_signature"], Md5(token + ":" + SignatureSecret), StringComparison.OrdinalIgnoreCase))
            {
                throw new Refusal(401, "bad token or signature");
            }
            if (path == "/api/register")
            {
                registered.Add(uid);
                return new Dictionary<string, object> { { "register", true } };
            }
            if (!registered.Contains(uid))
            {
                throw new Refusal(403, "not registered");
            }
            var saved = new Dictionary<string, object> { { "save", true } };
            switch (path)
            {
                case "/api/profile":
                    profiles[uid] = form.AllKeys.Where(k => k != "_token" && k != "_signature").ToDictionary(k => k, k => form[k]);
                    return saved;
                case "/api/save":
                    saves[uid] = form["payload"] ?? throw new Refusal(400, "no payload");
                    return saved;
                case "/api/load":
                    return new Dictionary<string, object> { { "payload", saves.GetValueOrDefault(uid) } };
                case "/api/highscorePush":
                    if (!long.TryParse(form["highscore"], out long score) || string.IsNullOrEmpty(form["hsid"]))
                    {
                        throw new Refusal(400, "bad highscore");
                    }
                    // Each player keeps his best score per race.
                    var old = highscores.FirstOrDefault(h => (string)h["uid"] == uid && (string)h["hsid"] == form["hsid"]);
                    if (old == null || (long)old["highscore"] < score)
                    {
                        highscores.Remove(old);
                        highscores.Add(new Dictionary<string, object>
                        {
                            { "uid", uid }, { "hsid", form["hsid"] }, { "highscore", score }, { "country", form["country"] }, { "data", form["data"] }
                        });
                    }
                    return saved;
                case "/api/highscore":
                    return highscores.OrderByDescending(h => (long)h["highscore"]).ToList();
                case "/api/highscoreFacebook":
                    // ids comes as "[id1,id2]"; a player is found by the facebookID of his profile.
                    var ids = (form["ids"] ?? "").Trim('[', ']').Split(',').Select(id => id.Trim('"', ' ')).ToList();
                    return highscores.Where(h => profiles.TryGetValue((string)h["uid"], out var p) && ids.Contains(p.GetValueOrDefault("facebookID")))
                        .OrderByDescending(h => (long)h["highscore"]).ToList();
                case "/api/ping":
                    return new Dictionary<string, object> { { "ping", true } };
                case "/api/assets":
                    // filter is {"and":[tags]}: an asset is listed when it has every tag.
                    string[] wanted;
                    try
                    {
                        wanted = JsonDocument.Parse(form["filter"] ?? "{\"and\":[]}").RootElement.GetProperty("and")
                            .EnumerateArray().Select(e => e.GetString()).ToArray();
                    }
                    catch (Exception)
                    {
                        throw new Refusal(400, "bad filter");
                    }
                    return assets.Where(a => wanted.All(((string[])a["tags"]).Contains)).ToList();
                default:
                    throw new Refusal(404, "unknown path");
            }
        }

        private static string Md5(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }

        private sealed class Refusal : Exception
        {
            public readonly int Status;

            public Refusal(int status, string message) : base(message)
            {
                Status = status;
            }
        }
    }
}
