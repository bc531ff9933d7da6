namespace Brarovo.Front.Api.LightningConfigManager.Contracts
{
    /// <summary>
    /// The JSON body of a terminal's consumer report: the artifact revision it is about, its type
    /// and its message.
    /// </summary>
    public class ConsumerReportRequestDto
    {
        public int RevisionNumber { get; set; }
        public ConsumerReportTypeDto ReportType { get; set; }
        public string Message { get; set; }
    }
}
