// Stand-in for the game's backend server (not rebuilt): a plain HTTP listener on 127.0.0.1 that
// keeps each request posted to it and answers {"ok":true}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Backend
{
    public sealed class BackendServer : IDisposable
    {
        public readonly string url;

        private readonly HttpListener listener = new HttpListener();
        private readonly List<string> requests = new List<string>();

        /// <summary>Path and body of each POST received.</summary>
        public IReadOnlyList<string> Requests
        {
            get { lock (requests) return requests.ToArray(); }
        }

        private BackendServer(int port)
        {
            url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(url);
            listener.Start();
            Serve();
        }

        /// <summary>On a free port.</summary>
        public static BackendServer Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return new BackendServer(port);
        }

        /// <summary>
        /// Serves until closed; a request whose client went away is dropped.
        /// </summary>
        private async void Serve()
        {
            while (listener.IsListening)
            {
                try
                {
                    HttpListenerContext context = await listener.GetContextAsync();
                    if (context.Request.HttpMethod == "POST")
                    {
                        string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                        lock (requests) requests.Add(context.Request.Url.AbsolutePath + " " + body);
                    }
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(Encoding.UTF8.GetBytes("{\"ok\":true}"));
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        public void Dispose() => listener.Close();
    }
}
