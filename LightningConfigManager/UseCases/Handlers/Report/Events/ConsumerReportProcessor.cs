/*
 * Runs on each ConsumerReportProcessorEvent. It scans every stored job, and for each ready one it
 * first hands the job's revision and a snapshot of its terminal reports to the consumer-report
 * writer, then asks the push handler to push that revision's report. Nothing here calls
 * ReportSent, so a job stays ready on later events until something does.
 */
using System;
using System.Linq;
using Microsoft.Extensions.Options;
using Brarovo.Front.Api.LightningConfigManager.Entities.Enums;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.ConsumerReport.Events;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.PushReport.Events;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Options;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Report.Events;

/// <summary>
/// For each completed job whose report is not sent and whose completion is ReportWaitTime minutes
/// past: writes the terminals' reports of its revision, then pushes the job's report.
/// </summary>
public class ConsumerReportProcessor : IMyEventHandler<ConsumerReportProcessorEvent>
{
    private readonly IRepository<ConfigurationJob> _repository;
    private readonly IMyEventHandler<InvokeAllConsumerReportReadyProcessed> _consumerReportCreator;
    private readonly IMyEventHandler<ReportPushProcessed> _reportPushHandler;
    /// <summary>
    /// The wait in minutes between a job's completion and its report.
    /// </summary>
    private readonly int _reportWaitTime;

    public ConsumerReportProcessor(
        IRepository<ConfigurationJob> repository,
        IMyEventHandler<InvokeAllConsumerReportReadyProcessed> consumerReportCreator,
        IMyEventHandler<ReportPushProcessed> reportPushHandler,
        IOptions<ConsumerReportProcessorOptions> options)
    {
        _repository = repository ?? throw new ArgumentNullException(nameof(repository));
        _consumerReportCreator = consumerReportCreator ?? throw new ArgumentNullException(nameof(consumerReportCreator));
        _reportPushHandler = reportPushHandler ?? throw new ArgumentNullException(nameof(reportPushHandler));
        _reportWaitTime = options.Value.ReportWaitTime;
    }

    public void Handle(ConsumerReportProcessorEvent e)
    {
        var readyJobs = _repository.GetAll().Where(job =>
            job.Status.JobStatus == JobStatus.Completed
            && !job.IsReportSent
            && job.ArtifactInfo != null
            && job.Status.Time.AddMinutes(_reportWaitTime) <= e.Time);

        foreach (var job in readyJobs)
        {
            var revision = job.ArtifactInfo.Revision;
            // The CSV is written before the push, job by job. An exception from either handler is
            // not caught here and stops the loop for the remaining jobs.
            _consumerReportCreator.Handle(new InvokeAllConsumerReportReadyProcessed(revision, job.ConsumerReports));
            _reportPushHandler.Handle(new ReportPushProcessed(revision));
        }
    }
}
