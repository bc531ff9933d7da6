/*
 * Answers the all-jobs report query: every stored job is mapped to its report form and the whole
 * list is serialized to one JSON array.
 */
using System;
using System.Linq;
using System.Text.Json;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Report.Queries;

public class GetReportsHandler : IMyQueryHandler<GetReportsRequest, string>
{
    private readonly IRepository<ConfigurationJob> _repository;
    private readonly IMyMapper<ConfigurationJob, JobReportDto> _mapper;

    public GetReportsHandler(IRepository<ConfigurationJob> repository, IMyMapper<ConfigurationJob, JobReportDto> mapper)
    {
        _repository = repository ?? throw new ArgumentNullException(nameof(repository));
        _mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
    }

    public string Handle(GetReportsRequest request)
    {
        // ToList runs the mapping before serializing, so the JSON holds one element per job in the
        // order GetAll yields them; with no jobs the result is [].
        return JsonSerializer.Serialize(_repository.GetAll().Select(_mapper.MapTo).ToList());
    }
}
