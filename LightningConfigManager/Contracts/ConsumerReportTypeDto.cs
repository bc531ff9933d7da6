namespace Brarovo.Front.Api.LightningConfigManager.Contracts
{
    /// <summary>
    /// The report type that a terminal's plug-in sends.
    /// </summary>
    public enum ConsumerReportTypeDto
    {
        Debug,
        Alert,
        Load,
        Reboot,
        Apply,
        Error
    }
}
