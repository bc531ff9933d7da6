// Stands in for WatsonWebserver.Core.WebserverSettings: where the server listens.
namespace WatsonWebserver.Core
{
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
}
