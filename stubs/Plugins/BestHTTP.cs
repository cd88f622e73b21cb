// Stand-in for the BestHTTP package (not the package itself): HTTPRequest over HttpClient, and
// Socket.IO over the SocketIOClient package. Socket callbacks run on the main thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.SocketIO.Events;
using SocketIOClient;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Head, Post, Put, Delete, Patch }

    public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

    public class HTTPResponse
    {
        public int StatusCode { get; internal set; }
        public string Message { get; internal set; }
        public byte[] Data { get; internal set; }
        public bool IsSuccess => StatusCode >= 200 && StatusCode < 300;
        public string DataAsText => Data == null ? null : Encoding.UTF8.GetString(Data);
    }

    public class HTTPRequest
    {
        static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        volatile HTTPRequestStates state;

        public Uri Uri { get; }
        public HTTPMethods MethodType { get; }
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);
        public HTTPRequestStates State => state;
        public HTTPResponse Response { get; private set; }

        public HTTPRequest(Uri uri, HTTPMethods methodType)
        {
            Uri = uri;
            MethodType = methodType;
        }

        public void SetHeader(string name, string value) => headers[name] = value;
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));

        public HTTPRequest Send()
        {
            state = HTTPRequestStates.Processing;
            Task.Run(async () =>
            {
                using var timeout = new CancellationTokenSource(Timeout);
                try
                {
                    using var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
                    foreach (var header in headers) message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    if (MethodType != HTTPMethods.Get) message.Content = new FormUrlEncodedContent(fields);
                    using var response = await client.SendAsync(message, timeout.Token);
                    Response = new HTTPResponse
                    {
                        StatusCode = (int)response.StatusCode,
                        Message = response.ReasonPhrase,
                        Data = await response.Content.ReadAsByteArrayAsync(timeout.Token)
                    };
                    state = HTTPRequestStates.Finished;
                }
                catch (OperationCanceledException) when (timeout.IsCancellationRequested)
                {
                    state = HTTPRequestStates.TimedOut;
                }
                catch (Exception)
                {
                    state = HTTPRequestStates.Error;
                }
            });
            return this;
        }
    }
}

namespace BestHTTP.SocketIO.Events
{
    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
}

namespace BestHTTP.SocketIO
{
    public enum SocketIOEventTypes { Unknown = -1, Connect = 0, Disconnect = 1, Event = 2, Ack = 3, Error = 4, BinaryEvent = 5, BinaryAck = 6 }

    public enum SocketIOErrors { UnknownTransport = 0, UnknownSid, BadHandshakeMethod, BadRequest, Internal, User, Custom }

    public class Packet { }

    public class Error
    {
        public SocketIOErrors Code { get; }
        public string Message { get; }
        public Error(SocketIOErrors code, string msg)
        {
            Code = code;
            Message = msg;
        }
        public override string ToString() => $"Code: {Code} Message: \"{Message}\"";
    }

    public class SocketManager
    {
        public Socket Socket { get; }

        /// <summary>The Uri's path (such as /socket.io/) becomes the client's Path option.</summary>
        public SocketManager(Uri uri)
        {
            var client = new SocketIOClient.SocketIO(uri.GetLeftPart(UriPartial.Authority), new SocketIOOptions
            {
                Path = uri.AbsolutePath.TrimEnd('/') is string path && path.Length > 0 ? path : "/socket.io",
                Reconnection = true,
            });
            Socket = new Socket(client);
        }

        public void Open() => Socket.Open();
    }

    public class Socket
    {
        internal readonly SocketIOClient.SocketIO client;
        readonly List<(string name, object[] args)> queued = new List<(string, object[])>();
        readonly Dictionary<string, List<SocketIOCallback>> handlers = new Dictionary<string, List<SocketIOCallback>>();

        internal Socket(SocketIOClient.SocketIO client)
        {
            this.client = client;
            client.OnConnected += (s, e) =>
            {
                Flush();
                Raise("connect");
            };
            client.OnReconnected += (s, attempt) => Raise("reconnect", attempt);
            client.OnError += (s, message) => Raise("error", new Error(SocketIOErrors.Internal, message));
            client.OnReconnectError += (s, e) => Raise("error", new Error(SocketIOErrors.Internal, e.Message));
            client.OnDisconnected += (s, reason) => Raise("disconnect", reason);
        }

        public Socket On(SocketIOEventTypes type, SocketIOCallback callback) => On(type.ToString().ToLowerInvariant(), callback);

        public Socket On(string eventName, SocketIOCallback callback)
        {
            if (!handlers.TryGetValue(eventName, out var list))
            {
                handlers[eventName] = list = new List<SocketIOCallback>();
                if (!new[] { "connect", "reconnect", "error", "disconnect" }.Contains(eventName))
                    client.On(eventName, response => Raise(eventName, Enumerable.Range(0, response.Count).Select(i => Convert(response.GetValue(i))).ToArray()));
            }
            list.Add(callback);
            return this;
        }

        /// <summary>An emit made before the connection is up is sent once it is.</summary>
        public Socket Emit(string eventName, params object[] args)
        {
            lock (queued)
            {
                if (!client.Connected)
                {
                    queued.Add((eventName, args));
                    return this;
                }
            }
            client.EmitAsync(eventName, args);
            return this;
        }

        internal void Open() => client.ConnectAsync().ContinueWith(t =>
        {
            if (t.Exception != null) Raise("error", new Error(SocketIOErrors.Internal, t.Exception.GetBaseException().Message));
        });

        void Flush()
        {
            lock (queued)
            {
                foreach (var (name, args) in queued) client.EmitAsync(name, args);
                queued.Clear();
            }
        }

        void Raise(string eventName, params object[] args) => UnityEngine.Engine.Post(() =>
        {
            if (!handlers.TryGetValue(eventName, out var list)) return;
            var packet = new Packet();
            // A handler whose script was destroyed is not called, as a destroyed object no longer runs.
            foreach (var callback in list.ToArray())
                if (!(callback.Target is UnityEngine.Object owner) || owner != null) callback(this, packet, args);
        });

        /// <summary>A JSON object arrives as Dictionary&lt;string, object&gt;, a string as a string.</summary>
        static object Convert(JsonElement e) => e.ValueKind switch
        {
            JsonValueKind.Object => e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value)),
            JsonValueKind.Array => e.EnumerateArray().Select(Convert).ToList(),
            JsonValueKind.String => e.GetString(),
            JsonValueKind.Number => e.GetDouble(),
            JsonValueKind.True => true,
            JsonValueKind.False => false,
            _ => null,
        };
    }
}
