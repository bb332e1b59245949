// Stand-in for the BestHTTP library: real HTTP through one HttpClient, form fields as the body, callbacks in the frame loop.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPMethods
    {
        Get,
        Post
    }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPResponse
    {
        public string DataAsText { get; }

        internal HTTPResponse(string text)
        {
            DataAsText = text;
        }
    }

    public class HTTPRequest
    {
        // Requests sent and not yet answered: the frame loop waits for them, so an answer is handled in the next frame.
        public static int Pending;

        // The default handler takes its proxy from the http_proxy and https_proxy environment settings.
        static readonly HttpClient client = new HttpClient();
        static int generation;

        readonly Uri uri;
        readonly HTTPMethods method;
        readonly OnRequestFinishedDelegate callback;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        static HTTPRequest()
        {
            // Answers to requests sent before a reset are dropped.
            Engine.OnReset += () =>
            {
                Pending = 0;
                generation++;
            };
            Engine.Busy.Add(() => Pending > 0);
        }

        public HTTPRequest(Uri uri, HTTPMethods method) : this(uri, method, null)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
        {
            this.uri = uri;
            this.method = method;
            this.callback = callback;
        }

        public void SetHeader(string name, string value)
        {
            headers[name] = value;
        }

        public void AddField(string name, string value)
        {
            fields.Add(new KeyValuePair<string, string>(name, value));
        }

        public void Send()
        {
            HttpRequestMessage message = new HttpRequestMessage(method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, uri);
            if (method == HTTPMethods.Post)
            {
                message.Content = new FormUrlEncodedContent(fields);
            }
            foreach (KeyValuePair<string, string> header in headers)
            {
                // Content-Type is refused here (it belongs to the content), so the body stays a form.
                message.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            Interlocked.Increment(ref Pending);
            int sentIn = generation;
            Task.Run(() => Exchange(message, sentIn));
        }

        async Task Exchange(HttpRequestMessage message, int sentIn)
        {
            HTTPResponse response = null;
            try
            {
                using (HttpResponseMessage answer = await client.SendAsync(message))
                {
                    response = new HTTPResponse(await answer.Content.ReadAsStringAsync());
                }
            }
            catch (Exception)
            {
                // No connection: the callback gets a null response, as BestHTTP gives.
            }
            message.Dispose();
            if (sentIn != generation)
            {
                return;
            }
            Engine.Post(() =>
            {
                if (callback != null)
                {
                    callback(this, response);
                }
            });
            Interlocked.Decrement(ref Pending);
        }
    }
}
