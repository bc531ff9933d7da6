using System;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Report;

/// <summary>
/// The readable report of a terminal, a row of the consumer-report CSV.
/// </summary>
public class ConsumerReportInfoDto : IReport
{
    public ConsumerReportInfoDto(string terminalName, string reportType, string message, DateTime createTime)
    {
        TerminalName = terminalName;
        ReportType = reportType;
        Message = message;
        CreateTime = createTime;
    }

    public string TerminalName { get; }
    public string ReportType { get; }
    public string Message { get; }
    public DateTime CreateTime { get; }
}
