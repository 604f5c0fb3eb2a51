// Stand-in for the Unity engine: WWW and WWWForm, a GET, or a POST of a form's fields, over HTTP for real.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        long received, total = -1;
        volatile bool done;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form) { Task.Run(() => Fetch(url, form)); }

        async Task Fetch(string url, WWWForm form)
        {
            try
            {
                var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
                using HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
                total = response.Content.Headers.ContentLength ?? -1;
                var body = new MemoryStream();
                Stream stream = await response.Content.ReadAsStreamAsync();
                var buffer = new byte[16384];
                for (int n; (n = await stream.ReadAsync(buffer)) > 0; received += n) body.Write(buffer, 0, n);
                bytes = body.ToArray();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            done = true;
        }

        public bool isDone { get { return done; } }

        public float progress { get { return done ? 1f : total > 0 ? (float)received / total : 0f; } }

        public string error { get; private set; }

        public byte[] bytes { get; private set; } = new byte[0];

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }
}
