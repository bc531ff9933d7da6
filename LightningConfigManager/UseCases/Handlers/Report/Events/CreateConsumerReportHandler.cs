/*
 * Makes the CSV of one revision's terminal reports. Each ConsumerReportInfo in the event is
 * mapped, in order, to a ConsumerReportInfoDto row; the report creator turns the rows into bytes,
 * and the file service saves them. An event with no reports still leads to a save of whatever the
 * creator makes from an empty list.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models.ValueObjects;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.ConsumerReport.Events;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Options;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Report.Events;

/// <summary>
/// Writes the terminals' reports of a revision as a CSV file into the report folder.
/// </summary>
public class CreateConsumerReportHandler : IMyEventHandler<InvokeAllConsumerReportReadyProcessed>
{
    private readonly IMyMapper<ConsumerReportInfo, ConsumerReportInfoDto> _mapper;
    private readonly IReportCreator<ConsumerReportInfoDto> _reportCreator;
    private readonly IFileService _fileService;
    private readonly DirectoryInfo _targetDirectory;
    private readonly ILogger<CreateConsumerReportHandler> _logger;

    public CreateConsumerReportHandler(
        IMyMapper<ConsumerReportInfo, ConsumerReportInfoDto> mapper,
        IReportCreator<ConsumerReportInfoDto> reportCreator,
        IFileService fileService,
        IOptions<CreateReportHandlerOptions> options,
        ILogger<CreateConsumerReportHandler> logger)
    {
        _mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
        _reportCreator = reportCreator ?? throw new ArgumentNullException(nameof(reportCreator));
        _fileService = fileService ?? throw new ArgumentNullException(nameof(fileService));
        // Uses the same CreateReportHandlerOptions as CreateReportHandler, so both kinds of CSV
        // land in one folder and differ only by file name prefix.
        _targetDirectory = options.Value.TargetDirectory;
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public void Handle(InvokeAllConsumerReportReadyProcessed e)
    {
        var report = _reportCreator.Create(e.Reports.Select(_mapper.MapTo).ToList());
        var filePath = Path.Combine(_targetDirectory.FullName,
            $"ConsumerReport_{e.RevisionId}_{DateTime.Now:yyyyMMddHHmmssfff}.csv");
        _fileService.SaveToFile(report, filePath);
        _logger.LogInformation("Consumer report of the revision {0} was written to {1}.", e.RevisionId, filePath);
    }
}
