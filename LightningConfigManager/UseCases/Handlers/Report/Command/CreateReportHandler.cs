/*
 * Makes the CSV report of one job. The job is mapped to a single JobReportDto row, the report
 * creator turns that one-row list into bytes, and the file service writes them into the folder
 * from CreateReportHandlerOptions. The file name holds the external job id and a local timestamp
 * down to milliseconds, so repeated calls for one job write separate files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Options;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Report.Command;

/// <summary>
/// Writes the job's readable report as a CSV file into the report folder.
/// </summary>
public class CreateReportHandler : IMyCommandHandler<CreateReportRequest>
{
    private readonly IMyMapper<ConfigurationJob, JobReportDto> _mapper;
    private readonly IReportCreator<JobReportDto> _reportCreator;
    private readonly IFileService _fileService;
    private readonly DirectoryInfo _targetDirectory;
    private readonly ILogger<CreateReportHandler> _logger;

    public CreateReportHandler(
        IMyMapper<ConfigurationJob, JobReportDto> mapper,
        IReportCreator<JobReportDto> reportCreator,
        IFileService fileService,
        IOptions<CreateReportHandlerOptions> options,
        ILogger<CreateReportHandler> logger)
    {
        _mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
        _reportCreator = reportCreator ?? throw new ArgumentNullException(nameof(reportCreator));
        _fileService = fileService ?? throw new ArgumentNullException(nameof(fileService));
        // The folder is taken once, at construction.
        _targetDirectory = options.Value.TargetDirectory;
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public void Handle(CreateReportRequest request)
    {
        // A one-element list is passed because the report creator works on lists of rows.
        var report = _reportCreator.Create(new List<JobReportDto> { _mapper.MapTo(request.Job) });
        var filePath = Path.Combine(_targetDirectory.FullName,
            $"JobReport_{request.Job.ExternalJobId:D}_{DateTime.Now:yyyyMMddHHmmssfff}.csv");
        _fileService.SaveToFile(report, filePath);
        // The full path is logged so the written file can be found.
        _logger.LogInformation("Job report was written to {0}.", filePath);
    }
}
