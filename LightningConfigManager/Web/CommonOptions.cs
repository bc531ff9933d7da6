/*
 * Plain settings object whose values HostingExtension copies into typed option classes and into
 * the report HTTP client's bearer header; it does no validation of its own.
 */
namespace Brarovo.Front.Api.LightningConfigManager.Web
{
    public class CommonOptions
    {
        public bool PluginEnabled { get; set; }
        public string Hostname { get; set; }
        public int Port { get; set; }
        public bool SecureSchemeEnabled { get; set; }
        /// <summary>
        /// Minutes, passed unchanged to ConsumerReportProcessorOptions.ReportWaitTime.
        /// </summary>
        public int WaitCreateReportInMinute { get; set; }
        public string PrefixTerminal { get; set; }
        public string Token { get; set; }
        public string ReportPushBaseUrl { get; set; }
        public string PushReportPath { get; set; }
        public int DeleteReportsOlderThanDays { get; set; }
        public int DeleteArtifactOlderThanDays { get; set; }
        public bool DevToolsEnabled { get; set; }

        public int LayoutRequestRetryCount { get; set; }
        public int RequestTimeoutInMilliseconds { get; set; }
    }
}
