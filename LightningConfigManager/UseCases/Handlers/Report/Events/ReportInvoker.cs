/*
 * Reacts to ConfigurationJobProcessed. Every processed job gets its CSV report written first, and
 * only a job whose status is CompletedWithFailure is then pushed at once by its external job id.
 * Jobs in any other status are not pushed here.
 */
using System;
using Brarovo.Front.Api.LightningConfigManager.Entities.Enums;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.ConfigJob.Events;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.PushReport.Events;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Report.Command;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Report.Events;

/// <summary>
/// After each job: writes its CSV report, and pushes a failed job's report at once. A completed
/// job's report waits for the terminals' reports (ConsumerReportProcessor).
/// </summary>
public class ReportInvoker : IMyEventHandler<ConfigurationJobProcessed>
{
    private readonly IMyCommandHandler<CreateReportRequest> _createReportHandler;
    private readonly IMyEventHandler<ErrorReportPushProcessed> _errorReportPushHandler;

    public ReportInvoker(
        IMyCommandHandler<CreateReportRequest> createReportHandler,
        IMyEventHandler<ErrorReportPushProcessed> errorReportPushHandler)
    {
        _createReportHandler = createReportHandler ?? throw new ArgumentNullException(nameof(createReportHandler));
        _errorReportPushHandler = errorReportPushHandler ?? throw new ArgumentNullException(nameof(errorReportPushHandler));
    }

    public void Handle(ConfigurationJobProcessed e)
    {
        // Runs before the failure push; if writing the report throws, the push does not happen.
        _createReportHandler.Handle(new CreateReportRequest(e.Entity));

        // A failed job is pushed by its external job id, because SetError sets no artifact, so
        // there may be no revision to push by.
        if (e.Entity.Status.JobStatus == JobStatus.CompletedWithFailure)
        {
            _errorReportPushHandler.Handle(new ErrorReportPushProcessed(e.Entity.ExternalJobId));
        }
    }
}
