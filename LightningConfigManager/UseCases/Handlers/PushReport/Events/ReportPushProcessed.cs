/*
 * Event carrying the artifact revision whose configuration job ReportPushHandler should push and
 * mark as sent.
 */
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.PushReport.Events;

public class ReportPushProcessed : IMyEvent
{
    public int RevisionId { get; }

    public ReportPushProcessed(int revisionId)
    {
        RevisionId = revisionId;
    }
}
