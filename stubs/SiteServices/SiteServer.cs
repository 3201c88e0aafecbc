// Stand-in for the site's .ajax web services (<virtual dir>/<service type>.ajax/<method>), which
// cannot be had here. An HttpListener on 127.0.0.1 answers each called address with the JSON a
// caller stored for it, keeps every request it received so the caller can read it back, and
// answers 500 for an address with nothing stored. No business logic. The port is the setting
// GALBENIA_SITE_PORT (environment) when set, else a free port. It also keeps the site's client
// caches (key, version, JSON data) and, as the site does, answers with each request the caches
// whose version differs from the one the client sent (headers X-Client-Cache-Versions and
// X-Client-Cache, see Galbenia.Net.WebServiceProxy).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Galbenia.Stubs.SiteServices
{
    public sealed class SiteServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, string> answers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<SiteRequest> requests = new List<SiteRequest>();
        private readonly Dictionary<string, KeyValuePair<int, string>> clientCaches = new Dictionary<string, KeyValuePair<int, string>>();
        private readonly Thread thread;

        public SiteServer()
            : this(GetPortSetting())
        {
        }

        public SiteServer(int port)
        {
            this.Port = port;
            this.listener.Prefixes.Add(this.Url);
            this.listener.Start();
            this.thread = new Thread(this.Serve) { IsBackground = true, Name = "SiteServer" };
            this.thread.Start();
        }

        public int Port { get; private set; }

        /// <summary>The site root, e.g. http://127.0.0.1:8123/ — the value for GALBENIA_SITE_URL.</summary>
        public string Url
        {
            get { return "http://127.0.0.1:" + this.Port + "/"; }
        }

        /// <summary>Stores the JSON answered for an address below the root, e.g. "Galbenia.Web/Galbenia.Web.Script.DataService.ajax/GetReportInitData".</summary>
        public void Answer(string path, string json)
        {
            lock (this.answers)
            {
                this.answers[path.TrimStart('/')] = json;
            }
        }

        /// <summary>Stores a client cache of the site: its version (1 or more) and its data as JSON.</summary>
        public void SetClientCache(string key, int version, string json)
        {
            lock (this.clientCaches)
            {
                this.clientCaches[key] = new KeyValuePair<int, string>(version, json);
            }
        }

        /// <summary>The requests received so far, oldest first.</summary>
        public IList<SiteRequest> Requests
        {
            get
            {
                lock (this.requests)
                {
                    return this.requests.ToArray();
                }
            }
        }

        public void Dispose()
        {
            this.listener.Close();
        }

        private void Serve()
        {
            while (this.listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = this.listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                try
                {
                    this.Handle(context);
                }
                catch (Exception)
                {
                    // the client went away; keep serving
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            string path = Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/');
            SiteRequest received = new SiteRequest(request.HttpMethod, path, request.Url.Query, request.Headers, body);
            lock (this.requests)
            {
                this.requests.Add(received);
            }

            string answer;
            lock (this.answers)
            {
                this.answers.TryGetValue(path, out answer);
            }

            HttpListenerResponse response = context.Response;
            string caches = this.GetStaleClientCaches(request.Headers["X-Client-Cache-Versions"]);
            if (caches != null)
            {
                response.Headers["X-Client-Cache"] = caches;
            }
            if (answer == null)
            {
                response.StatusCode = 500;
                answer = "No answer stored for " + path;
                response.ContentType = "text/plain; charset=utf-8";
            }
            else
            {
                response.ContentType = "application/json; charset=utf-8";
            }

            byte[] data = Encoding.UTF8.GetBytes(answer);
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.Close();
        }

        /// <summary>
        /// The caches the client asked about (versions: {"key":version,...}) whose version here
        /// differs, as {"key":{"version":n,"data":...},...} with non-ASCII characters escaped; null
        /// when none.
        /// </summary>
        private string GetStaleClientCaches(string versions)
        {
            if (string.IsNullOrEmpty(versions))
            {
                return null;
            }
            StringBuilder result = new StringBuilder();
            lock (this.clientCaches)
            {
                foreach (KeyValuePair<string, KeyValuePair<int, string>> cache in this.clientCaches)
                {
                    Match asked = Regex.Match(versions, "\"" + Regex.Escape(cache.Key) + "\":(-?\\d+)");
                    if (!asked.Success || int.Parse(asked.Groups[1].Value) == cache.Value.Key)
                    {
                        continue;
                    }
                    result.Append(result.Length == 0 ? "{" : ",");
                    result.AppendFormat("\"{0}\":{{\"version\":{1},\"data\":{2}}}", cache.Key, cache.Value.Key, cache.Value.Value);
                }
            }
            if (result.Length == 0)
            {
                return null;
            }
            result.Append('}');
            StringBuilder ascii = new StringBuilder();
            foreach (char c in result.ToString())
            {
                if (c > 127)
                {
                    ascii.Append("\\u").Append(((int)c).ToString("x4"));
                }
                else
                {
                    ascii.Append(c);
                }
            }
            return ascii.ToString();
        }

        private static int GetPortSetting()
        {
            string setting = Environment.GetEnvironmentVariable("GALBENIA_SITE_PORT");
            if (!string.IsNullOrEmpty(setting))
            {
                return int.Parse(setting);
            }

            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
