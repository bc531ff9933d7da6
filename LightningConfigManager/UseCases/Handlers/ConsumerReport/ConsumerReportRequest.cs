/*
 * Command request carrying one consumer's report about a revision; the constructor validates the
 * report type and message before ConsumerReportHandler uses them.
 */
using System;
using System.ComponentModel;
using Brarovo.Front.Api.LightningConfigManager.Entities.Enums;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.ConsumerReport;

public class ConsumerReportRequest : IMyCommandRequest
{
    public ConsumerReportRequest(Guid consumerId, int revisionNumberContextId, ConsumerReportType reportType, string message)
    {
        // Enum.IsDefined rejects integers cast to ConsumerReportType that match no declared
        // member, throwing InvalidEnumArgumentException with the offending number.
        if (!Enum.IsDefined(typeof(ConsumerReportType), reportType))
            throw new InvalidEnumArgumentException(nameof(reportType), (int)reportType, typeof(ConsumerReportType));
        
        RevisionNumberContextId = revisionNumberContextId;
        ConsumerId = consumerId;
        ReportType = reportType;
        Message = message ?? throw new ArgumentNullException(nameof(message));
    }

    /// <summary>
    /// The setters are public, so these values can change after the constructor's checks.
    /// </summary>
    public int RevisionNumberContextId { get; set; }
    public Guid ConsumerId { get; set; }
    public ConsumerReportType ReportType { get; set; }
    public string Message { get; set; }
}
