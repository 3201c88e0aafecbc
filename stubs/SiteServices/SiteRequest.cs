// Part of the stand-in for the site's .ajax web services: one request the stand-in received.
using System.Collections.Specialized;

namespace Galbenia.Stubs.SiteServices
{
    public sealed class SiteRequest
    {
        internal SiteRequest(string httpMethod, string path, string query, NameValueCollection headers, string body)
        {
            this.HttpMethod = httpMethod;
            this.Path = path;
            this.Query = query;
            this.Headers = new NameValueCollection(headers);
            this.Body = body;
        }

        public string HttpMethod { get; private set; }

        /// <summary>Below the site root, without the query: "<service path>/<method>".</summary>
        public string Path { get; private set; }

        public string Query { get; private set; }

        public NameValueCollection Headers { get; private set; }

        public string Body { get; private set; }
    }
}
