// Stands in for WatsonWebserver.Core.HttpContextBase: a request and its answer.
using System.Net;

namespace WatsonWebserver.Core
{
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
