/*
 * Pushes a configuration job to the report service and only afterwards records the send on the
 * job. The same repository supplies the job and receives the update. Failures are logged rather
 * than propagated to the caller.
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

/// <summary>
/// Handles an error-report event by looking up the job by external id, pushing it as indented JSON,
/// then marking it sent.
/// </summary>
public class ErrorReportPushHandler : IMyEventHandler<ErrorReportPushProcessed>
{
    private readonly IRepository<ConfigurationJob> _repository;
    private readonly IReportPushService _reportPushService;
    private readonly ILogger<ErrorReportPushHandler> _logger;

    public ErrorReportPushHandler(
        IReportPushService reportPushService,
        IRepository<ConfigurationJob> repository,
        ILogger<ErrorReportPushHandler> logger)
    {
        _reportPushService = reportPushService ?? throw new ArgumentNullException(nameof(reportPushService));
        _repository = repository ?? throw new ArgumentNullException(nameof(repository));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public void Handle(ErrorReportPushProcessed e)
    {
        try
        {
            // Single requires exactly one job with this external id; zero or several matches throw
            // InvalidOperationException, which the general catch logs, so nothing is sent.
            var report = _repository.GetAll()
                .Single(x => x.ExternalJobId == e.ExternalJobId);

            var configToPush = new JobDto<Guid, ConfigurationJob>(report.ExternalJobId, report);

            // Wait blocks until the push finishes and wraps its faults in AggregateException, so
            // SetSendStatus runs only after a successful send.
            _reportPushService.SendReport(JsonSerializer.Serialize(configToPush, new JsonSerializerOptions()
            {
                WriteIndented = true
            })).Wait();

            SetSendStatus(report);
        }
        catch (AggregateException ae)
        {
            // Flatten unwraps nested AggregateExceptions so that each underlying send failure is
            // logged separately; the job is left unmarked.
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

    /// <summary>
    /// Marks the job as sent and persists it; the log message uses a structured placeholder so
    /// ExternalJobId is captured as a property.
    /// </summary>
    private void SetSendStatus(ConfigurationJob report)
    {
        _logger.LogInformation("Setting send status for configuration job with external id {ExternalJobId}.", report.ExternalJobId);
        
        report.ReportSent();
        _repository.Update(report);
    }
}
