/*
 * Query request naming the external job id to fetch; its handler answers with a JSON string.
 */
using System;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.ConfigJob.Queries;

public class GetConfigurationJobRequest : IMyQueryRequest<string>
{
    public Guid ExternalJobId { get; set; }

    public GetConfigurationJobRequest(Guid externalJobId)
    {
        ExternalJobId = externalJobId;
    }
}
