using System;
using System.Net.Http;
using System.Text;
using DraviBex.ServerClientUtils;
using UnityDI;
using UnityEngine;

namespace DraviBex.ServerLogClient
{
    /// <summary>
    /// Writes a line to the console and posts it to the game server's log, as plain text to
    /// "&lt;server&gt;/Log", outside the request queue so that a failing queue can still be logged.
    /// </summary>
    public static class ServerLog
    {
        private static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public static void LogInfo(string tag, string message)
        {
            Debug.Log("[" + tag + "] " + message);
            Send("INFO", tag, message);
        }

        public static void LogError(string tag, string message)
        {
            Debug.LogError("[" + tag + "] " + message);
            Send("ERROR", tag, message);
        }

        private static void Send(string level, string tag, string message)
        {
            RequestQueue queue;
            try
            {
                queue = ContainerHolder.Container.Resolve<RequestQueue>();
            }
            catch (InvalidOperationException)
            {
                return;
            }
            var content = new StringContent(level + " [" + tag + "] " + message, Encoding.UTF8);
            content.Headers.Add("X-Player-Id", queue.PlayerId.ToString());
            _http.PostAsync(queue.ServerUrl + "/Log", content).ContinueWith(t => t.Exception);
        }
    }
}
