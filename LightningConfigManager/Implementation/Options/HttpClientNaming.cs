/*
 * Holds two string constants, each equal to its own identifier, for callers to share as client
 * names.
 */
namespace Brarovo.Front.Api.LightningConfigManager.Implementation.Options
{
    public class HttpClientNaming
    {
        public const string ImageClient = "ImageClient";
        public const string ReportClient = "ReportClient";
    }
}
