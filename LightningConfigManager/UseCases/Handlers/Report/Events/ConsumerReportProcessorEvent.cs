using System;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Report.Events;

/// <summary>
/// A periodic check, at the given time, for completed jobs whose wait for terminal reports is over.
/// </summary>
public class ConsumerReportProcessorEvent : IMyEvent
{
    public ConsumerReportProcessorEvent(DateTime time)
    {
        Time = time;
    }

    public DateTime Time { get; }
}
