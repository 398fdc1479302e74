/*
 * Each Update call looks at the request at the head of the queue, posts it once, and waits until
 * its task completes. Only then is the request dequeued and its reply read. A reply that cannot be
 * read, or whose code is not OK, goes to OnFailed. Otherwise the callback gets the reply's data.
 * Later requests wait behind the head.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using DraviBex.SharedLogicBase;
using S;

namespace DraviBex.ServerClientUtils
{
    /// <summary>
    /// Sends requests to the game server one at a time, in order, as MessagePack posted to
    /// "&lt;server&gt;/&lt;request name&gt;", and calls each callback on the game's thread from Update.
    /// A failed request is reported through OnFailed and dropped.
    /// </summary>
    public class RequestQueue
    {
        /// <summary>
        /// A single client serves all queues; a request over 10 seconds faults its task.
        /// </summary>
        private static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        private class Pending
        {
            public string Name;
            public Request Request;
            public Action<Response, DataCollection> Callback;
            /// <summary>
            /// Null until Update posts the request, so each request is posted only once.
            /// </summary>
            public Task<byte[]> Task;
        }

        private readonly Queue<Pending> _queue = new Queue<Pending>();
        private bool _frozen;

        public RequestQueue(string serverUrl)
        {
            ServerUrl = serverUrl.TrimEnd('/');
        }

        public string ServerUrl { get; private set; }

        public Guid PlayerId { get; set; }

        public string DeviceId { get; set; }

        public event Action<Response, Exception> OnFailed;

        public void SendRequest(string name, Request request, Action<Response, DataCollection> callback)
        {
            _queue.Enqueue(new Pending { Name = name, Request = request, Callback = callback });
        }

        /// <summary>Stops sending: what is queued stays unsent until the game restarts.</summary>
        public void Freeze()
        {
            _frozen = true;
        }

        public void Clear()
        {
            _queue.Clear();
        }

        /// <summary>Drives the queue; the game calls it every frame.</summary>
        public void Update()
        {
            if (_frozen || _queue.Count == 0) return;
            // Peek, not Dequeue, keeps the head in place until its reply arrives, which holds the
            // order.
            Pending next = _queue.Peek();
            if (next.Task == null)
            {
                var content = new ByteArrayContent(Serializer.Serialize(next.Request));
                content.Headers.Add("X-Player-Id", PlayerId.ToString());
                content.Headers.Add("X-Device-Id", DeviceId ?? "");
                next.Task = _http.PostAsync(ServerUrl + "/" + next.Name, content).ContinueWith(t => t.Result.Content.ReadAsByteArrayAsync().Result);
            }
            if (!next.Task.IsCompleted) return;
            // Dequeued before the reply is checked, so a failed request is dropped, not retried.
            _queue.Dequeue();
            Response response;
            try
            {
                response = Serializer.Deserialize<Response>(next.Task.Result);
            }
            catch (Exception e)
            {
                // GetBaseException unwraps the AggregateException that Task.Result throws, so
                // OnFailed sees the inner error.
                Fail(new Response { ResponseCode = ResponseCode.NETWORK_ERROR, DebugInfo = e.Message }, e.GetBaseException());
                return;
            }
            if (response.ResponseCode != ResponseCode.OK)
            {
                Fail(response, new Exception(next.Name + ": " + response.DebugInfo));
                return;
            }
            if (next.Callback != null) next.Callback(response, new DataCollection { Data = response.Data });
        }

        private void Fail(Response response, Exception exception)
        {
            if (OnFailed != null) OnFailed(response, exception);
        }
    }
}
