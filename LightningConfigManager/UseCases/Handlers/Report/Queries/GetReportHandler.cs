using System;
using System.Linq;
using System.Text.Json;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Report.Queries;

public class GetReportHandler : IMyQueryHandler<GetReportRequest, string>
{
    private readonly IRepository<ConfigurationJob> _repository;
    private readonly IMyMapper<ConfigurationJob, JobReportDto> _mapper;

    public GetReportHandler(IRepository<ConfigurationJob> repository, IMyMapper<ConfigurationJob, JobReportDto> mapper)
    {
        _repository = repository ?? throw new ArgumentNullException(nameof(repository));
        _mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
    }

    public string Handle(GetReportRequest request)
    {
        // The last job with this external id is read by its id; an unknown external id reads id 0,
        // which no stored job has, so the repository's not-found error reaches the caller.
        var id = _repository.GetAll().LastOrDefault(x => x.ExternalJobId == request.ExternalJobId)?.Id ?? 0;
        return JsonSerializer.Serialize(_mapper.MapTo(_repository.GetById(id)));
    }
}
