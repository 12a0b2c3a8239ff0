// Stand-in for Unity's engine: WWW (HTTP GET/POST and jar:file:// reads on a worker thread).
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient();
        volatile bool done;

        public bool isDone => done;
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public int bytesDownloaded => bytes.Length;

        public WWW(string url) : this(url, null) { }

        // Frees the downloaded data.
        public void Dispose() => bytes = new byte[0];

        public WWW(string url, byte[] postData) => Task.Run(async () =>
        {
            try
            {
                if (url.StartsWith("jar:file://"))
                {
                    // The path before '!' is read as a plain folder; Unity reads inside the
                    // archive.
                    int i = url.IndexOf('!');
                    bytes = File.ReadAllBytes(Path.Combine(url.Substring(11, i - 11), url.Substring(i + 1).TrimStart('/')));
                }
                else
                {
                    HttpResponseMessage r;
                    if (postData == null) r = await http.GetAsync(url);
                    else
                    {
                        var body = new ByteArrayContent(postData);
                        body.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                        r = await http.PostAsync(url, body);
                    }
                    bytes = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception e) { error = e.Message; }
            done = true;
        });
    }
}
