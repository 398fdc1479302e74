// Stand-in for the game's server behind the framework's RequestQueue: listens on 127.0.0.1 at
// the URL it is given, keeps the commands each player sends and the server log, and answers the
// requests the game makes. It does not run the game's logic.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using MessagePack;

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
                byte[] answer = Answer(context.Request.Url.AbsolutePath.Trim('/'), context.Request.Headers["X-Player-Id"], body);
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        private byte[] Answer(string name, string playerId, byte[] body)
        {
            lock (_lock)
            {
                switch (name)
                {
                    case "Log":
                        _log.Add(System.Text.Encoding.UTF8.GetString(body));
                        return new byte[0];
                    case "Commands":
                        if (!_commands.ContainsKey(playerId)) _commands[playerId] = new List<int>();
                        // The request is an array whose third field holds the commands, each [id, payload].
                        foreach (object command in (object[])((object[])MessagePackSerializer.Deserialize<object>(body))[2])
                            _commands[playerId].Add(Convert.ToInt32(((object[])command)[0]));
                        return Response(OK, "", new byte[0]);
                    default:
                        return Response(UNKNOWN_REQUEST, "unknown request " + name, new byte[0]);
                }
            }
        }

        private static byte[] Response(int code, string debugInfo, byte[] data)
        {
            return MessagePackSerializer.Serialize<object>(new object[] { code, debugInfo, data });
        }
    }
}
