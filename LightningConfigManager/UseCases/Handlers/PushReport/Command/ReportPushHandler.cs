/*
 * Event handler that finds the configuration job for a revision, wraps it with its external id,
 * pushes it as indented JSON, and marks it sent once the push completes. It follows the same steps
 * as ErrorReportPushHandler, except that the job is matched by ArtifactInfo.Revision instead of by
 * external id. Failures are logged, not rethrown.
 */
using System;
using System.Linq;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models.ValueObjects;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.PushReport.Events;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.PushReport.Command;

public class ReportPushHandler : IMyEventHandler<ReportPushProcessed>
{
    private readonly IRepository<ConfigurationJob> _repository;
    private readonly IReportPushService _reportPushService;
    private readonly ILogger<ReportPushHandler> _logger;

    public ReportPushHandler(
        IReportPushService reportPushService,
        IRepository<ConfigurationJob> repository,
        ILogger<ReportPushHandler> logger)
    {
        _reportPushService = reportPushService ?? throw new ArgumentNullException(nameof(reportPushService));
        _repository = repository ?? throw new ArgumentNullException(nameof(repository));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public void Handle(ReportPushProcessed e)
    {
        try
        {
            // Jobs without ArtifactInfo never match; Single throws if no job, or more than one
            // job, has this revision, and the general catch logs that exception.
            var report = _repository.GetAll()
                .Single(x => x.ArtifactInfo?.Revision == e.RevisionId);

            var configToPush = new JobDto<Guid, ConfigurationJob>(report.ExternalJobId, report);
            
            // Blocking on the task surfaces send faults as AggregateException, which the first
            // catch handles; the job is marked only after a successful send.
            _reportPushService.SendReport(JsonSerializer.Serialize(configToPush, new JsonSerializerOptions()
            {
                WriteIndented = true
            })).Wait();

            SetSendStatus(report);
        }
        catch (AggregateException ae)
        {
            foreach (var innerException in ae.Flatten().InnerExceptions)
            {
                if (innerException != null)
                {
                    _logger.LogError(innerException, "Error occurred while sending report");
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
        }
    }
    
    private void SetSendStatus(ConfigurationJob report)
    {
        // The null-forgiving operator relies on the lookup having matched on
        // ArtifactInfo.Revision, which a job with null ArtifactInfo cannot do.
        _logger.LogInformation("Setting send status for configuration job with revision {Revision}.", report.ArtifactInfo!.Revision);
        
        report.ReportSent();
        _repository.Update(report);
    }
}
