// Stands in for WatsonWebserver.Core.HttpMethod: the request methods the routes are mapped by;
// a request of another method goes to the default route.
namespace WatsonWebserver.Core
{
    public enum HttpMethod
    {
        GET,
        POST
    }
}
