namespace Brarovo.Front.Api.LightningConfigManager.Web.Options;

public class InitializationBraratroTransportProcessorConfiguration
{
    /// <summary>
    /// Wait for the braratro dependency in milliseconds; BraratroDependencyTimeout reports this value.
    /// </summary>
    public int WaitBraratroDependencyTimeoutInMilliseconds { get; set; }
}
