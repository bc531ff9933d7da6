/*
 * An empty query whose handler returns the latest artifact revision as an int.
 */
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Artifact.Queries
{
    public class GetActualRevisionNumberRequest : IMyQueryRequest<int>
    {
    }
}
