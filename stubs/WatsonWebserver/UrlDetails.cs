// Stands in for the URL of a WatsonWebserver request: its path and the route's parameters.
using System;
using System.Collections.Specialized;

namespace WatsonWebserver.Core
{
    public class UrlDetails
    {
        public string RawWithoutQuery { get; internal set; }
        public NameValueCollection Parameters { get; } = new NameValueCollection(StringComparer.OrdinalIgnoreCase);

        public override string ToString()
        {
            return RawWithoutQuery;
        }
    }
}
