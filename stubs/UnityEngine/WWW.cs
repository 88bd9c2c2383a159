// Stand-in for the Unity engine: WWW and WWWForm, real HTTP requests (and local files) in the background.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// WWWForm turns its fields into a URL-encoded body, or into a multipart body once files have
    /// been added. WWW starts its request on a background task as soon as it is constructed, and it
    /// shows the result only after that task has finished.
    /// </summary>
    public sealed class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
        private readonly List<Tuple<string, byte[], string, string>> m_files = new List<Tuple<string, byte[], string, string>>();

        public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, "application/octet-stream"); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_files.Add(Tuple.Create(fieldName, contents, fileName, mimeType));
        }

        internal HttpContent ToContent()
        {
            if (m_files.Count == 0) return new FormUrlEncodedContent(m_fields);
            MultipartFormDataContent content = new MultipartFormDataContent();
            foreach (KeyValuePair<string, string> f in m_fields) content.Add(new StringContent(f.Value, Encoding.UTF8), f.Key);
            foreach (Tuple<string, byte[], string, string> f in m_files)
            {
                ByteArrayContent b = new ByteArrayContent(f.Item2);
                b.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.Item4);
                content.Add(b, f.Item1, f.Item3);
            }
            return content;
        }
    }

    // Starts at once; isDone turns true when the answer (or the failure) is in. A coroutine can yield it.
    public sealed class WWW : IDisposable
    {
        private static readonly HttpClient s_client = new HttpClient(new HttpClientHandler { UseProxy = false });

        private readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        private volatile bool m_done;
        private byte[] m_bytes;
        private string m_error;

        public string url { get; private set; }

        public WWW(string url) : this(url, (HttpContent)null) { }

        public WWW(string url, WWWForm form) : this(url, form.ToContent()) { }

        public WWW(string url, byte[] postData) : this(url, postData == null ? null : new ByteArrayContent(postData)) { }

        private WWW(string url, HttpContent post)
        {
            this.url = url;
            Task.Run(() => Fetch(post));
        }

        private async Task Fetch(HttpContent post)
        {
            try
            {
                Uri uri;
                bool local = !url.Contains("://") || (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile);
                if (local)
                {
                    string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
                    if (File.Exists(path)) m_bytes = File.ReadAllBytes(path);
                    else m_error = "Couldn't open file " + path;
                    return;
                }
                HttpResponseMessage resp = post != null
                    ? await s_client.PostAsync(url, post, m_cancel.Token)
                    : await s_client.GetAsync(url, m_cancel.Token);
                m_bytes = await resp.Content.ReadAsByteArrayAsync(m_cancel.Token);
                if (!resp.IsSuccessStatusCode) m_error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
            catch (OperationCanceledException)
            {
                m_error = "Aborted";
            }
            catch (Exception e)
            {
                m_error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            finally
            {
                m_done = true;
            }
        }

        public bool isDone { get { return m_done; } }
        /// <summary>
        /// Progress jumps straight from 0 to 1 here, while Unity's WWW reports fractions as the
        /// download goes on.
        /// </summary>
        public float progress { get { return m_done ? 1f : 0f; } }
        public string error { get { return m_done ? m_error : null; } }
        public byte[] bytes { get { return m_done && m_bytes != null ? m_bytes : new byte[0]; } }
        public int bytesDownloaded { get { return bytes.Length; } }

        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        public void Dispose() { m_cancel.Cancel(); }
    }
}
