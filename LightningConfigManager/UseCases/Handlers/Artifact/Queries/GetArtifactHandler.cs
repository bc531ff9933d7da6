/*
 * Returns the raw bytes of the artifact file for a requested revision. It scans the stored
 * configuration jobs for the first one whose artifact info has that revision, then reads the file
 * at the path recorded there.
 */
using Brarovo.Front.Api.LightningConfigManager.Entities.Models;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Exceptions;
using System.IO;
using System.Linq;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Artifact.Queries
{
    public class GetArtifactHandler : IMyQueryHandler<GetArtifactRequest, byte[]>
    {
        public GetArtifactHandler(IRepository<ConfigurationJob> repository)
        {
            this._repository = repository;
        }

        private readonly IRepository<ConfigurationJob> _repository;

        public byte[] Handle(GetArtifactRequest request)
        {
            // A job without artifact info compares as null and never matches, so errored or
            // unfinished jobs are passed over.
            ConfigurationJob? configurationJob = _repository.GetAll()
                .FirstOrDefault(e => e.ArtifactInfo?.Revision == request.RevisionNumber);

            if (configurationJob == null) { throw new ConfigurationJobNotFound(request.RevisionNumber); }

            if (configurationJob.ArtifactInfo == null) { throw new ArtifactNotFoundException(); }

            // Loads the whole file into memory; a file removed since the job finished makes this
            // throw.
            return File.ReadAllBytes(configurationJob.ArtifactInfo.ArtifactFileFullPath);
        }
    }
}
