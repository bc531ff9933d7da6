/*
 * Parameterless query request asking for all configuration jobs as JSON.
 */
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.ConfigJob.Queries;

public class GetConfigurationJobsRequest : IMyQueryRequest<string>
{
}
