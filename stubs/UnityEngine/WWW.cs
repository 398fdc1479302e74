// Stand-in for UnityEngine.WWW and WWWForm: real HTTP requests (GET, or POST of a form). A host
// named in the game's Resources/Hosts file ("host base-url" lines) is sent to that base URL
// instead, so that every address the game names can point at this machine. Textures and asset
// bundles made from a reply are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            Fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Task<HttpResponseMessage> _request;
        private byte[] _bytes;

        public WWW(string url, WWWForm form = null)
        {
            this.url = url;
            string target = Resolve(url);
            _request = form == null ? _http.GetAsync(target) : _http.PostAsync(target, new FormUrlEncodedContent(form.Fields));
        }

        /// <summary>
        /// The version is ignored and nothing is cached, so each call starts a new request; Unity
        /// keeps downloaded bundles in its cache by version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        public static string UnEscapeURL(string s)
        {
            return Uri.UnescapeDataString(s);
        }

        private static string Resolve(string url)
        {
            var uri = new Uri(url);
            TextAsset hosts = Resources.Load<TextAsset>("Hosts");
            if (hosts != null)
                foreach (string line in hosts.text.Split('\n'))
                {
                    string[] parts = line.Trim().Split(' ');
                    if (parts.Length == 2 && parts[0] == uri.Host) return parts[1].TrimEnd('/') + uri.PathAndQuery;
                }
            return url;
        }

        public string url { get; private set; }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public bool isDone
        {
            get { return _request.IsCompleted && (_bytes != null || error != null || Read()); }
        }

        public float progress
        {
            // This gives only 0 or 1, unlike Unity, which reports the fraction downloaded so far.
            get { return isDone ? 1f : 0f; }
        }

        private bool Read()
        {
            if (_request.IsCompletedSuccessfully) _bytes = _request.Result.Content.ReadAsByteArrayAsync().Result;
            return true;
        }

        public string error
        {
            get
            {
                if (!_request.IsCompleted) return null;
                if (!_request.IsCompletedSuccessfully) return _request.Exception.GetBaseException().Message;
                return _request.Result.IsSuccessStatusCode ? null : (int)_request.Result.StatusCode + " " + _request.Result.ReasonPhrase;
            }
        }

        public byte[] bytes
        {
            get { return isDone && _bytes != null ? _bytes : new byte[0]; }
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(bytes); }
        }

        public Texture2D texture
        {
            get { return new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(url) }; }
        }

        /// <summary>
        /// The body is empty, so the texture passed in keeps its contents; Unity's WWW replaces
        /// them with the downloaded image.
        /// </summary>
        public void LoadImageIntoTexture(Texture2D tex)
        {
        }

        public AssetBundle assetBundle
        {
            get { return error == null && isDone ? new AssetBundle { name = Path.GetFileNameWithoutExtension(url) } : null; }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A downloaded bundle: each asset loaded from it is a blank placeholder of that name.
    /// </summary>
    public class AssetBundle : Object
    {
        public Object LoadAsset(string name)
        {
            return new Texture2D(2, 2) { name = name };
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }
}
