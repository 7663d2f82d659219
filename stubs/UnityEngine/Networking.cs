// Stand-in for Unity's web requests (UnityWebRequest, WWW, WWWForm) over HttpClient, with the
// errors Unity reports. Written for these scripts off Unity, not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal static class Http
    {
        static readonly HttpClient client = new HttpClient();

        internal class Answer
        {
            public int status;
            public string reason;
            public string body = "";
            public string failure;
        }

        internal static async Task<Answer> Send(HttpMethod method, string url, IDictionary<string, string> headers, HttpContent content)
        {
            Answer answer = new Answer();
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
            {
                answer.failure = "Cannot connect to destination host";
                return answer;
            }
            HttpRequestMessage request = new HttpRequestMessage(method, uri) { Content = content };
            foreach (KeyValuePair<string, string> h in headers ?? new Dictionary<string, string>())
            {
                if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && content != null)
                {
                    content.Headers.Remove(h.Key);
                    content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            }
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    answer.status = (int)response.StatusCode;
                    answer.reason = response.ReasonPhrase;
                    answer.body = await response.Content.ReadAsStringAsync();
                }
            }
            catch (HttpRequestException e)
            {
                answer.failure = e.HttpRequestError == HttpRequestError.NameResolutionError
                    ? "Cannot resolve destination host"
                    : "Cannot connect to destination host";
            }
            catch (TaskCanceledException)
            {
                // HttpClient's own default timeout ends the request here, while Unity's
                // UnityWebRequest has no timeout unless one is set.
                answer.failure = "Request timeout";
            }
            return answer;
        }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequest
    {
        readonly string url;
        readonly HttpMethod method;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        public DownloadHandler downloadHandler = new DownloadHandler();
        public string error;
        public bool isNetworkError;
        public bool isHttpError;

        UnityWebRequest(string url, HttpMethod method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, HttpMethod.Get);
        }

        public static UnityWebRequest Delete(string uri)
        {
            return new UnityWebRequest(uri, HttpMethod.Delete);
        }

        public void SetRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        public AsyncOperation SendWebRequest()
        {
            return new AsyncOperation { task = Send() };
        }

        async Task Send()
        {
            Http.Answer answer = await Http.Send(method, url, headers, null);
            downloadHandler.text = answer.body;
            isNetworkError = answer.failure != null;
            isHttpError = answer.status >= 400;
            error = answer.failure ?? (isHttpError ? "HTTP/1.1 " + answer.status + " " + answer.reason : null);
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    public class WWWForm
    {
        internal readonly MultipartFormDataContent content = new MultipartFormDataContent();

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            ByteArrayContent part = new ByteArrayContent(contents);
            part.Headers.ContentType = new MediaTypeHeaderValue(mimeType);
            part.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
            {
                Name = "\"" + fieldName + "\"",
                FileName = "\"" + fileName + "\""
            };
            content.Add(part);
        }
    }

    /// <summary>A POST; a coroutine waits on it until the answer is in.</summary>
    public class WWW : CustomYieldInstruction
    {
        readonly Task task;

        public string text { get; private set; } = "";
        public string error { get; private set; }

        public WWW(string url, byte[] postData) : this(url, postData, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            ByteArrayContent content = new ByteArrayContent(postData);
            if (headers == null || !headers.Keys.Any(k => k.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)))
            {
                content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
            }
            task = Post(url, content, headers);
        }

        public WWW(string url, WWWForm form)
        {
            task = Post(url, form.content, null);
        }

        public bool isDone
        {
            get { return task.IsCompleted; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        async Task Post(string url, HttpContent content, Dictionary<string, string> headers)
        {
            Http.Answer answer = await Http.Send(HttpMethod.Post, url, headers, content);
            text = answer.body;
            error = answer.failure ?? (answer.status >= 400 ? answer.status + " " + answer.reason : null);
        }
    }
}
