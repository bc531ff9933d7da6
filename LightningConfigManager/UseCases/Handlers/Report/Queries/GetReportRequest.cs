using System;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Report.Queries;

/// <summary>
/// Query for the readable report of one job by its external id, answered as JSON.
/// </summary>
public class GetReportRequest : IMyQueryRequest<string>
{
    public Guid ExternalJobId { get; set; }
}
