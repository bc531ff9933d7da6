namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Options;

public class ConsumerReportProcessorOptions
{
    /// <summary>
    /// Minutes from a job's completion until its consumer reports are gathered and pushed.
    /// </summary>
    public int ReportWaitTime { get; set; }
}
