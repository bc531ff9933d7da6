// Stands in for WatsonWebserver.Webserver: an HttpListener-based server with static, parameter and default routes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using WatsonWebserver.Core;

namespace WatsonWebserver
{
    public class Webserver : IDisposable
    {
        private class Route
        {
            public HttpMethod Method;
            public string Path;
            public string[] Segments;
            public Func<HttpContextBase, Task> Handler;
        }

        private readonly Func<HttpContextBase, Task> _defaultRoute;
        private readonly List<Route> _staticRoutes = new List<Route>();
        private readonly List<Route> _parameterRoutes = new List<Route>();
        private readonly object _sync = new object();
        private HttpListener _listener;
        private CancellationTokenRegistration _registration;

        public Webserver(WebserverSettings settings, Func<HttpContextBase, Task> defaultRoute)
        {
            Settings = settings ?? throw new ArgumentNullException(nameof(settings));
            _defaultRoute = defaultRoute ?? throw new ArgumentNullException(nameof(defaultRoute));
        }

        public WebserverSettings Settings { get; }
        public WebserverEvents Events { get; } = new WebserverEvents();

        internal void AddStaticRoute(HttpMethod method, string path, Func<HttpContextBase, Task> handler)
        {
            _staticRoutes.Add(new Route { Method = method, Path = path, Handler = handler });
        }

        internal void AddParameterRoute(HttpMethod method, string path, Func<HttpContextBase, Task> handler)
        {
            _parameterRoutes.Add(new Route { Method = method, Path = path, Segments = path.Split('/'), Handler = handler });
        }

        public void Start(CancellationToken token = default)
        {
            HttpListener listener;
            lock (_sync)
            {
                if (_listener != null)
                {
                    throw new InvalidOperationException("Webserver is already running.");
                }
                listener = new HttpListener();
                listener.Prefixes.Add(Settings.Prefix);
                listener.Start();
                _listener = listener;
            }
            Log("Webserver listening on " + Settings.Prefix);
            _ = Task.Run(() => AcceptLoop(listener));
            if (token.CanBeCanceled)
            {
                _registration = token.Register(Stop);
            }
        }

        public void Stop()
        {
            HttpListener listener;
            lock (_sync)
            {
                listener = _listener;
                _listener = null;
            }
            if (listener == null)
            {
                return;
            }
            _registration.Dispose();
            try { listener.Stop(); } catch (Exception) { }
            try { listener.Close(); } catch (Exception) { }
            Log("Webserver stopped.");
        }

        public void Dispose()
        {
            Stop();
        }

        private async Task AcceptLoop(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    break;
                }
                _ = Task.Run(() => HandleRequest(context));
            }
        }

        private async Task HandleRequest(HttpListenerContext context)
        {
            Stopwatch watch = Stopwatch.StartNew();
            bool known = Enum.TryParse(context.Request.HttpMethod, true, out HttpMethod method);
            HttpContextBase ctx = new HttpContextBase(context, method);
            try
            {
                Func<HttpContextBase, Task> handler = known ? FindRoute(ctx) : null;
                await (handler ?? _defaultRoute)(ctx);
            }
            catch (Exception ex)
            {
                Log("Unhandled exception in route " + ctx.Request + ": " + ex);
                if (!ctx.Response.ResponseSent)
                {
                    ctx.Response.StatusCode = 500;
                    ctx.Response.ContentType = "text/plain";
                    await ctx.Response.Send("Internal server error.");
                }
            }
            if (!ctx.Response.ResponseSent)
            {
                await ctx.Response.Send(string.Empty);
            }
            Log(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " -> " + ctx.Response.StatusCode
                + " (" + watch.ElapsedMilliseconds + " ms)");
        }

        private Func<HttpContextBase, Task> FindRoute(HttpContextBase ctx)
        {
            string path = ctx.Request.Url.RawWithoutQuery;
            foreach (Route route in _staticRoutes)
            {
                if (route.Method == ctx.Request.Method && string.Equals(route.Path, path, StringComparison.OrdinalIgnoreCase))
                {
                    return route.Handler;
                }
            }
            string[] segments = path.Split('/');
            foreach (Route route in _parameterRoutes)
            {
                if (route.Method != ctx.Request.Method || route.Segments.Length != segments.Length)
                {
                    continue;
                }
                Dictionary<string, string> values = Match(route.Segments, segments);
                if (values != null)
                {
                    foreach (KeyValuePair<string, string> pair in values)
                    {
                        ctx.Request.Url.Parameters[pair.Key] = pair.Value;
                    }
                    return route.Handler;
                }
            }
            return null;
        }

        private static Dictionary<string, string> Match(string[] template, string[] segments)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            for (int i = 0; i < template.Length; i++)
            {
                string t = template[i];
                if (t.Length > 2 && t.StartsWith("{") && t.EndsWith("}"))
                {
                    if (segments[i].Length == 0)
                    {
                        return null;
                    }
                    values[t.Substring(1, t.Length - 2)] = Uri.UnescapeDataString(segments[i]);
                }
                else if (!string.Equals(t, segments[i], StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }
            }
            return values;
        }

        private void Log(string message)
        {
            Action<string> logger = Events.Logger;
            if (logger != null)
            {
                try { logger(message); } catch (Exception) { }
            }
        }
    }
}
