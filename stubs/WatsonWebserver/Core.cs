// Stands in for the WatsonWebserver.Core types (settings, method enum, request/response context) used by WatsonWebService.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace WatsonWebserver.Core
{
    public enum HttpMethod
    {
        GET,
        HEAD,
        PUT,
        POST,
        DELETE,
        PATCH,
        OPTIONS,
        TRACE,
        CONNECT
    }

    public class WebserverSettings
    {
        public string Hostname { get; set; } = "localhost";
        public int Port { get; set; } = 8000;
        public DebugSettings Debug { get; set; } = new DebugSettings();
        public SslSettings Ssl { get; set; } = new SslSettings();

        public string Prefix
        {
            get { return (Ssl != null && Ssl.Enable ? "https" : "http") + "://" + Hostname + ":" + Port + "/"; }
        }

        public class DebugSettings
        {
            public bool Requests { get; set; }
            public bool Responses { get; set; }
            public bool Routing { get; set; }
            public bool AccessControl { get; set; }
        }

        public class SslSettings
        {
            public bool Enable { get; set; }
        }
    }

    public class UrlDetails
    {
        public string RawWithoutQuery { get; internal set; }
        public NameValueCollection Parameters { get; } = new NameValueCollection(StringComparer.OrdinalIgnoreCase);

        public override string ToString()
        {
            return RawWithoutQuery;
        }
    }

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

    public class HttpResponseBase
    {
        private readonly HttpListenerResponse _response;

        internal HttpResponseBase(HttpListenerResponse response)
        {
            _response = response;
        }

        public int StatusCode { get; set; } = 200;
        public string ContentType { get; set; }
        public NameValueCollection Headers { get; } = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
        public bool ResponseSent { get; private set; }

        public async Task<bool> Send(string data)
        {
            if (ResponseSent)
            {
                return false;
            }
            ResponseSent = true;
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(data ?? string.Empty);
                _response.StatusCode = StatusCode;
                foreach (string name in Headers.AllKeys)
                {
                    if (!string.Equals(name, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        try { _response.AddHeader(name, Headers[name]); } catch (ArgumentException) { }
                    }
                }
                string contentType = Headers["Content-Type"] ?? ContentType;
                if (contentType != null)
                {
                    _response.ContentType = contentType;
                }
                _response.ContentLength64 = bytes.Length;
                await _response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                _response.Close();
                return true;
            }
            catch (Exception)
            {
                try { _response.Abort(); } catch (Exception) { }
                return false;
            }
        }

        public override string ToString()
        {
            return StatusCode.ToString();
        }
    }

    public class HttpContextBase
    {
        internal HttpContextBase(HttpListenerContext context, HttpMethod method)
        {
            Request = new HttpRequestBase(context.Request, method);
            Response = new HttpResponseBase(context.Response);
        }

        public HttpRequestBase Request { get; }
        public HttpResponseBase Response { get; }

        public override string ToString()
        {
            return Request.ToString();
        }
    }
}
