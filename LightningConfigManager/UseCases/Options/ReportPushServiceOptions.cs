/*
 * Base address and path settings for pushing reports.
 */
namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Options;

public class ReportPushServiceOptions
{
    public string ReportPushBaseUrl { get; set; }
    public string ReportPushPath { get; set; }
}
