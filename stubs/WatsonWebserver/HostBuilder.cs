// Stands in for WatsonWebserver.Extensions.HostBuilderExtension.HostBuilder: fluent route mapping that builds a Webserver.
using System;
using System.Threading.Tasks;
using WatsonWebserver.Core;

namespace WatsonWebserver.Extensions.HostBuilderExtension
{
    public class HostBuilder
    {
        private readonly Webserver _server;

        public HostBuilder(WebserverSettings settings, Func<HttpContextBase, Task> defaultRoute)
        {
            _server = new Webserver(settings, defaultRoute);
        }

        public HostBuilder MapStaticRoute(HttpMethod method, string path, Func<HttpContextBase, Task> handler)
        {
            _server.AddStaticRoute(method, path, handler);
            return this;
        }

        public HostBuilder MapParameteRoute(HttpMethod method, string path, Func<HttpContextBase, Task> handler)
        {
            _server.AddParameterRoute(method, path, handler);
            return this;
        }

        public Webserver Build()
        {
            return _server;
        }
    }
}
