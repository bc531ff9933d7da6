/*
 * Answers the actual-revision query by returning the artifact service's last artifact revision;
 * the request carries no input.
 */
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Artifact.Queries
{
    public class GetActualHandler : IMyQueryHandler<GetActualRevisionNumberRequest, int>
    {
        private readonly IArtifactService _artifactService;

        public GetActualHandler(IArtifactService artifactService)
        {
            this._artifactService = artifactService;
        }

        public int Handle(GetActualRevisionNumberRequest request)
        {
            // The job handler treats a negative value from this call as no artifact existing.
            return _artifactService.GetLastArtifactRevision();
        }
    }
}
