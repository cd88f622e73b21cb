// Stand-in for UnityEngine.Networking (not Unity itself): real HTTP over HttpClient. The request
// runs on a worker thread and completes on the main thread at the next step.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; } = Array.Empty<byte>();
        public string text => Encoding.UTF8.GetString(data);
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest
    {
        static readonly HttpClient client = new HttpClient();
        HttpRequestMessage message;

        public long responseCode { get; private set; }
        /// <summary>
        /// Here a download handler exists from construction, even after the plain constructor; in
        /// Unity that constructor leaves downloadHandler null.
        /// </summary>
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();

        public UnityWebRequest(string url, string method)
        {
            message = new HttpRequestMessage(new HttpMethod(method), url);
        }

        public static UnityWebRequest Post(string uri, WWWForm formData) =>
            new UnityWebRequest(uri, "POST") { message = { Content = new FormUrlEncodedContent(formData.fields) } };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation();
            Task.Run(async () =>
            {
                try
                {
                    using var response = await client.SendAsync(message);
                    responseCode = (long)response.StatusCode;
                    downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                }
                catch (Exception e)
                {
                    // A failed send is only logged, and responseCode stays 0 with empty data;
                    // Unity does not log it.
                    Debug.LogError(e.Message);
                }
                Engine.Post(operation.Complete);
            });
            return operation;
        }
    }
}
