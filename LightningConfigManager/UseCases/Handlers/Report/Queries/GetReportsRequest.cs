using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Report.Queries;

/// <summary>
/// Query for the readable reports of all jobs, answered as a JSON array.
/// </summary>
public class GetReportsRequest : IMyQueryRequest<string>
{
}
