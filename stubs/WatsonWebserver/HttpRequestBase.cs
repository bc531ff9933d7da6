// Stands in for WatsonWebserver.Core.HttpRequestBase: a request over HttpListener.
using System.IO;
using System.Net;

namespace WatsonWebserver.Core
{
    public class HttpRequestBase
    {
        internal HttpRequestBase(HttpListenerRequest request, HttpMethod method)
        {
            Data = request.InputStream;
            Method = method;
            Url = new UrlDetails { RawWithoutQuery = request.Url.AbsolutePath };
        }

        public Stream Data { get; }
        public HttpMethod Method { get; }
        public UrlDetails Url { get; }

        public override string ToString()
        {
            return Method + " " + Url.RawWithoutQuery;
        }
    }
}
