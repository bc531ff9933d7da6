/*
 * Query handler that returns all configuration jobs from the repository as one JSON string; the
 * request carries no filters.
 */
using System;
using System.Text.Json;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.ConfigJob.Queries;

public class GetConfigurationJobsHandler : IMyQueryHandler<GetConfigurationJobsRequest, string>
{
    private readonly IRepository<ConfigurationJob> _repository;

    public GetConfigurationJobsHandler(IRepository<ConfigurationJob> repository)
    {
        _repository = repository ?? throw new ArgumentNullException(nameof(repository));
    }

    public string Handle(GetConfigurationJobsRequest request)
    {
        // An empty repository serializes to an empty JSON array rather than raising an error.
        var jobs = _repository.GetAll();
        return JsonSerializer.Serialize(jobs);
    }
}
