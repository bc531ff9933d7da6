/*
 * Event naming, by external id, the configuration job whose report ErrorReportPushHandler should
 * push and mark as sent.
 */
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.PushReport.Events;

public class ErrorReportPushProcessed : IMyEvent
{
    public System.Guid ExternalJobId { get; }

    public ErrorReportPushProcessed(System.Guid externalJobId)
    {
        ExternalJobId = externalJobId;
    }
}
