// Stands in for WatsonWebserver.Core.HttpMethod: the request methods the routes are mapped by.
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
}
