/*
 * A query naming the revision whose artifact file bytes should be returned.
 */
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Artifact.Queries
{
    public class GetArtifactRequest : IMyQueryRequest<byte[]>
    {
        public int RevisionNumber { get; set; }
    }
}
