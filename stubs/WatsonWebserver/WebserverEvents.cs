// Stands in for the events of WatsonWebserver.Webserver: where its log lines go.
using System;

namespace WatsonWebserver
{
    public class WebserverEvents
    {
        public Action<string> Logger { get; set; }
    }
}
