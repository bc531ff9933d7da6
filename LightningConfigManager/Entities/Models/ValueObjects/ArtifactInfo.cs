/*
 * Holds an artifact's revision and the full path of its file. Only the path string is kept, taken
 * from the FileInfo at construction.
 */
using System.IO;

namespace Brarovo.Front.Api.LightningConfigManager.Entities.Models.ValueObjects
{
    public class ArtifactInfo
    {
        public ArtifactInfo(int revision, FileInfo artifactFile)
        {
            Revision = revision;
            ArtifactFileFullPath = artifactFile.FullName;
        }

        public int Revision { get; }
        public string ArtifactFileFullPath { get; }
    }
}
