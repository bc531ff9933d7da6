// Stands in for WatsonWebserver.Core.HttpResponseBase: the answer to a request over HttpListener.
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace WatsonWebserver.Core
{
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
}
