/*
 * Holds the attempt count and the pause between attempts that CloudApiService reads once.
 */
namespace Brarovo.Front.Api.LightningConfigManager.Implementation.Options;

public class CloudApiServiceOptions
{
    public int LayoutRequestRetryCount { get; set; }
    public int RequestTimeoutInMilliseconds { get; set; }
}
