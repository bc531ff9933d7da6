/*
 * Event bundling a revision id with the consumer reports gathered for it; a null list is rejected,
 * an empty list is accepted, and the list reference is stored without copying.
 */
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models.ValueObjects;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.ConsumerReport.Events;

public class InvokeAllConsumerReportReadyProcessed : IMyEvent
{
    public int RevisionId { get; }
    public List<ConsumerReportInfo> Reports { get; }

    public InvokeAllConsumerReportReadyProcessed(int revisionId, List<ConsumerReportInfo> reports)
    {
        RevisionId = revisionId;
        Reports = reports ?? throw new ArgumentNullException(nameof(reports));
    }
}
