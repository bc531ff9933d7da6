/*
 * Holds the directory setting used for artifacts.
 */
using System.IO;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Options;

public class ArtifactsServiceOptions
{
    public DirectoryInfo ArtifactsDirectory { get; set; }
}
