/*
 * Query handler that looks up one configuration job by external id and returns it serialized as
 * JSON, or throws EntityNotFoundException when no job matches.
 */
using System;
using System.Linq;
using System.Text.Json;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Exceptions;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.ConfigJob.Queries;

public class GetConfigurationJobHandler : IMyQueryHandler<GetConfigurationJobRequest, string>
{
    private readonly IRepository<ConfigurationJob> _repository;

    public GetConfigurationJobHandler(IRepository<ConfigurationJob> repository)
    {
        _repository = repository ?? throw new ArgumentNullException(nameof(repository));
    }

    public string Handle(GetConfigurationJobRequest request)
    {
        // LastOrDefault takes the last match in the repository's enumeration order, so when
        // several jobs share an external id, the last one listed wins.
        var configurationJob = _repository.GetAll().LastOrDefault(x => x.ExternalJobId == request.ExternalJobId);
        return configurationJob == null 
            ? throw new EntityNotFoundException(request.ExternalJobId) 
            : JsonSerializer.Serialize(configurationJob);
    }
}
