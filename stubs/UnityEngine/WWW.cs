// Part of the plain stand-in for the Unity engine: WWW (file:// read at once, http:// fetched with HttpClient) and AssetBundle.
namespace UnityEngine
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;

    public sealed class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly string mUrl;
        volatile bool mDone;
        byte[] mBytes = new byte[0];
        string mError;

        public WWW(string url)
        {
            mUrl = url;
            if (url != null && url.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) { ReadFile(url); return; }
            if (url == null || !(url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
            { mError = "unsupported URL"; mDone = true; return; }
            Task.Run(() => Fetch(url));
        }

        void ReadFile(string url)
        {
            string path = url.Substring(5);
            while (path.StartsWith("//")) path = path.Substring(1);
            if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);   // file:///C:/...
            path = Uri.UnescapeDataString(path);
            try { mBytes = File.ReadAllBytes(path); }
            catch (Exception ex) { mError = "Couldn't open file " + path + ": " + ex.Message; }
            mDone = true;
        }

        async Task Fetch(string url)
        {
            try
            {
                using (HttpResponseMessage resp = await client.GetAsync(url).ConfigureAwait(false))
                {
                    mBytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!resp.IsSuccessStatusCode) mError = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception ex) { mError = ex.InnerException?.Message ?? ex.Message; }
            mDone = true;
        }

        public bool isDone { get { return mDone; } }
        /// <summary>
        /// progress is only ever 0 or 1 in this stub, unlike Unity, which reports fractional
        /// progress while loading.
        /// </summary>
        public float progress { get { return mDone ? 1f : 0f; } }
        public string error { get { return mDone ? mError : null; } }
        public byte[] bytes { get { return mDone ? mBytes : new byte[0]; } }
        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        /// <summary>No asset bundles here: null, as Unity gives for data that is not a bundle.</summary>
        public AssetBundle assetBundle { get { return null; } }
        /// <summary>
        /// The priority is stored but never affects reading or fetching here, unlike Unity, where
        /// it sets the priority of background work.
        /// </summary>
        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;

        public static string EscapeURL(string s) { return s == null ? null : WebUtility.UrlEncode(s); }
        public static string UnEscapeURL(string s) { return s == null ? null : WebUtility.UrlDecode(s); }
    }

    public sealed class AssetBundle : Object
    {
        public Object mainAsset { get { return null; } }
        public Object Load(string name) { return null; }
        public void Unload(bool unloadAllLoadedObjects) { }
    }
}
