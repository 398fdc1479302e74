// Stand-in for the game's servers, on 127.0.0.1 at the URL it is given: the framework's request
// server behind RequestQueue (keeps the commands each player sends, the profiles it is given,
// the sign-in ids bound to players, and the server log), the
// legacy PHP server (keeps each player's profile, answers from it) and the content server (serves
// what it was given). It does not run the game's logic.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using MessagePack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Server : IDisposable
    {
        private const int OK = 0;
        private const int UNKNOWN_REQUEST = 2;

        private readonly HttpListener _listener = new HttpListener();
        private readonly object _lock = new object();
        private readonly Dictionary<string, List<int>> _commands = new Dictionary<string, List<int>>();
        private readonly List<string> _log = new List<string>();
        private readonly Dictionary<string, string> _facebookIds = new Dictionary<string, string>();

        /// <summary>Each player's profile as the game last sent it (MessagePack), by player id.</summary>
        public readonly Dictionary<string, byte[]> Profiles = new Dictionary<string, byte[]>();

        /// <summary>The player a sign-in id is bound to, or null.</summary>
        public string BoundPlayer(string facebookId)
        {
            lock (_lock)
            {
                string player;
                return _facebookIds.TryGetValue(facebookId, out player) ? player : null;
            }
        }

        /// <summary>Binds a sign-in id to a player, as an earlier SetFacebookId did.</summary>
        public void BindFacebookId(string facebookId, Guid playerId)
        {
            lock (_lock) _facebookIds[facebookId] = playerId.ToString();
        }

        public Server(string url)
        {
            _listener.Prefixes.Add(url.TrimEnd('/') + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>The ids of the commands a player sent, in order.</summary>
        public List<int> CommandsOf(Guid playerId)
        {
            lock (_lock)
            {
                List<int> ids;
                return _commands.TryGetValue(playerId.ToString(), out ids) ? new List<int>(ids) : new List<int>();
            }
        }

        public List<string> Log
        {
            get { lock (_lock) return new List<string>(_log); }
        }

        /// <summary>What the content server serves, by path (such as "/game/bundle/menu_01.pdf").</summary>
        public readonly Dictionary<string, byte[]> Content = new Dictionary<string, byte[]>();

        /// <summary>The PHP server's players, by user id: each profile field by its name.</summary>
        public readonly Dictionary<string, Dictionary<string, string>> PhpProfiles = new Dictionary<string, Dictionary<string, string>>();

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                byte[] body;
                using (var memory = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(memory);
                    body = memory.ToArray();
                }
                byte[] answer;
                lock (_lock) answer = Answer(context.Request.Url.AbsolutePath, context.Request.Headers["X-Player-Id"], body);
                if (answer == null)
                {
                    context.Response.StatusCode = 404;
                    answer = new byte[0];
                }
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        private byte[] Answer(string path, string playerId, byte[] body)
        {
            if (path.EndsWith(".php")) return Encoding.UTF8.GetBytes(Php(Path.GetFileName(path), HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body))));
            object[] request = path == "/Log" || path.Contains(".") ? null : (object[])MessagePackSerializer.Deserialize<object>(body);
            switch (path)
            {
                case "/SetFacebookId":
                    {
                        // The request's first field is [FacebookId, Forced]; the answer is [Success, NewPlayerId].
                        object[] set = (object[])request[0];
                        string facebookId = (string)set[0], bound;
                        if (_facebookIds.TryGetValue(facebookId, out bound) && bound != playerId && !(bool)set[1])
                            return Response(OK, "", MessagePackSerializer.Serialize<object>(new object[] { false, bound }));
                        _facebookIds[facebookId] = playerId;
                        return Response(OK, "", MessagePackSerializer.Serialize<object>(new object[] { true, playerId }));
                    }
                case "/GetProfileByFacebookId":
                    {
                        // The request's second field is [FacebookId]; the answer is [ResultCode, Profile, FacebookId].
                        string facebookId = (string)((object[])request[1])[0], bound;
                        byte[] profile;
                        if (_facebookIds.TryGetValue(facebookId, out bound) && Profiles.TryGetValue(bound, out profile))
                            return Response(OK, "", MessagePackSerializer.Serialize<object>(new object[] { 0, profile, facebookId }));
                        return Response(OK, "", MessagePackSerializer.Serialize<object>(new object[] { 1, null, facebookId }));
                    }
                case "/ReplaceProfile":
                    Profiles[playerId] = (byte[])request[3];
                    return Response(OK, "", new byte[0]);
                case "/Log":
                    _log.Add(Encoding.UTF8.GetString(body));
                    return new byte[0];
                case "/Commands":
                    if (!_commands.ContainsKey(playerId)) _commands[playerId] = new List<int>();
                    // The request is an array whose third field holds the commands, each [id, payload].
                    foreach (object command in (object[])request[2])
                        _commands[playerId].Add(Convert.ToInt32(((object[])command)[0]));
                    return Response(OK, "", new byte[0]);
            }
            byte[] content;
            if (Content.TryGetValue(path, out content)) return content;
            return path.Contains(".") ? null : Response(UNKNOWN_REQUEST, "unknown request " + path.Trim('/'), new byte[0]);
        }

        private static byte[] Response(int code, string debugInfo, byte[] data)
        {
            return MessagePackSerializer.Serialize<object>(new object[] { code, debugInfo, data });
        }

        private Dictionary<string, string> Profile(string uid)
        {
            Dictionary<string, string> profile;
            if (!PhpProfiles.TryGetValue(uid, out profile))
            {
                profile = new Dictionary<string, string> { { "uid", uid }, { "nick", "" }, { "fleet", "" }, { "money", "0" }, { "gold", "0" }, { "frags", "0" } };
                PhpProfiles[uid] = profile;
            }
            return profile;
        }

        private static void Add(Dictionary<string, string> profile, string field, long amount)
        {
            string value;
            profile[field] = ((profile.TryGetValue(field, out value) ? long.Parse(value) : 0) + amount).ToString();
        }

        /// <summary>The legacy PHP requests: each changes the sender's profile and answers as the game reads it.</summary>
        private string Php(string name, System.Collections.Specialized.NameValueCollection form)
        {
            JObject args = form["args"] != null ? JObject.Parse(Encoding.ASCII.GetString(Convert.FromBase64String(form["args"]))) : null;
            string uid = args != null ? (string)args["user_id"] : form["user_id"] ?? form["fleet_id"];
            Dictionary<string, string> profile = Profile(uid);
            switch (name)
            {
                case "leads50.php":
                    return JsonConvert.SerializeObject(PhpProfiles.Values.OrderByDescending(p => long.Parse(p["frags"])).Take(50)
                        .Select(p => new { user_id = p["uid"], nick = p["nick"], fleet = p["fleet"], frags = p["frags"], status_vip = p.ContainsKey("status_vip") ? p["status_vip"] : "0" }));
                case "createfleet.php":
                    profile["fleet"] = form["name"];
                    return "ok";
                case "getfleet.php":
                    return JsonConvert.SerializeObject(new { fleet_id = uid, name = profile["fleet"], user0 = uid });
                case "setprofile_new_end3.php":
                    Add(profile, "money", (long)args["money_plus"]);
                    Add(profile, "gold", (long)args["gold_plus"]);
                    Add(profile, "frags", (long)args["frags"]);
                    Add(profile, "deaths", (long)args["deaths"]);
                    return "ok";
                case "buyitem_new.php":
                    Add(profile, "money", -(long)args["price"]);
                    Add(profile, "gold", -(long)args["priceGold"]);
                    Add(profile, (string)args["itemidx"], (long)args["cnt"]);
                    return "ok";
                case "setconsumable.php":
                    Add(profile, "item_rkit", long.Parse(form["item_rkit"]));
                    return "ok";
                case "banself.php":
                    profile["status_ban"] = form["ban"];
                    return "ok";
                case "setname.php":
                    profile["nick"] = form["nick"];
                    return "ok";
                case "setpremium.php":
                    Add(profile, "gold", -long.Parse(form["gold"]));
                    profile["status_vip"] = "1";
                    return "ok";
                case "seteq.php":
                    profile["smx"] = form["smx"];
                    return "ok";
                case "convmng.php":
                    Add(profile, "money", long.Parse(form["cnvmoney"]));
                    Add(profile, "gold", long.Parse(form["cnvgold"]));
                    return "ok";
                case "findplayer.php":
                    return PhpProfiles.Values.Any(p => p["nick"] == form["nick"]) ? "founded" : "not founded";
                default:
                    return "unknown request";
            }
        }
    }
}
