using Brarovo.Front.Api.LightningConfigManager.Entities.Models;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Report.Command;

/// <summary>
/// Asks for the CSV report of a processed job.
/// </summary>
public class CreateReportRequest : IMyCommandRequest
{
    public CreateReportRequest(ConfigurationJob job)
    {
        Job = job;
    }

    public ConfigurationJob Job { get; }
}
