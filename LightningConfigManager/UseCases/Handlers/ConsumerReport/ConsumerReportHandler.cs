/*
 * Command handler that attaches a consumer's report to the configuration job whose artifact
 * revision matches the request, then passes the updated job back to the repository.
 */
using System;
using System.Linq;
using Brarovo.Front.Api.LightningConfigManager.Entities.Enums;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models.ValueObjects;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Exceptions;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.ConsumerReport;

public class ConsumerReportHandler : IMyCommandHandler<ConsumerReportRequest>
{
    private readonly IRepository<ConfigurationJob> _repository;

    public ConsumerReportHandler(IRepository<ConfigurationJob> repository)
    {
        _repository = repository ?? throw new ArgumentNullException(nameof(repository));
    }

    public void Handle(ConsumerReportRequest request)
    {
        // Jobs without ArtifactInfo compare as null and never match an int revision; among several
        // matches, LastOrDefault takes the last one enumerated.
        var configurationJob = _repository.GetAll().LastOrDefault(x =>
            x.ArtifactInfo?.Revision == request.RevisionNumberContextId);
        
        if (configurationJob == null)
            throw new ConfigurationJobNotFound(request.RevisionNumberContextId);
        
        // The report is stamped with the local time at handling, and Update follows AddReport so
        // the repository receives the job with the new report attached.
        configurationJob.AddReport(new ConsumerReportInfo(request.ConsumerId, request.ReportType, request.Message, DateTime.Now));
        _repository.Update(configurationJob);
    }
}
