/*
 * Builds an artifact file from a source folder for a revision, and gives the latest artifact and
 * its revision.
 */
using System.IO;

namespace Brarovo.Front.Api.LightningConfigManager.Interfaces
{
    public interface IArtifactService
    {
        FileInfo CreateArtifactFromSource(DirectoryInfo sourceDirectory, int revisionNumber);
        FileInfo GetLastArtifact();
        int GetLastArtifactRevision();
    }
}
