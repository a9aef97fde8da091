// Stand-in for the Unity engine: WWW and WWWForm, real HTTP requests on a background task.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    // A GET (or a POST of a form) running in the background; yield it to wait until isDone.
    public class WWW : IDisposable
    {
        private static readonly HttpClient client = new HttpClient();
        private volatile bool done;
        private string failure;
        private byte[] data = new byte[0];
        private Texture2D image;

        public WWW(string url) { Send(client.GetAsync(url)); }
        public WWW(string url, WWWForm form) { Send(client.PostAsync(url, new FormUrlEncodedContent(form.fields))); }

        public bool isDone => done;
        // Null on success; the failure or the HTTP status otherwise.
        public string error => failure;
        public string text => Encoding.UTF8.GetString(data);

        // A placeholder texture holding the downloaded bytes.
        public Texture2D texture
        {
            get { if (image == null) { image = new Texture2D(2, 2); image.LoadImage(data); } return image; }
        }

        public AssetBundle assetBundle { get; private set; }

        // Bundles come from the host: done at once with the AssetBundle registered under url (EngineHost.RegisterResource).
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            WWW w = new WWW { done = true, assetBundle = Resources.assets.GetValueOrDefault(url) as AssetBundle };
            if (w.assetBundle is null) w.failure = "No asset bundle at " + url;
            return w;
        }

        private WWW() { }
        public static string EscapeURL(string s) => Uri.EscapeDataString(s);
        public void Dispose() { }

        private void Send(Task<HttpResponseMessage> request)
        {
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage r = await request)
                    {
                        data = await r.Content.ReadAsByteArrayAsync();
                        if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
                    }
                }
                catch (Exception e) { failure = e.Message; }
                done = true;
            });
        }
    }

    // Form fields, sent as application/x-www-form-urlencoded.
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }
}
