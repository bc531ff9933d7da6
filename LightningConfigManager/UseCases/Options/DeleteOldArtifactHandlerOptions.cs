/*
 * Age limit in days and folder for removing old artifacts.
 */
using System.IO;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Options;

public class DeleteOldArtifactHandlerOptions
{
    public int DeleteArtifactOlderThanDays { get; set; }
    public DirectoryInfo TargetDirectory { get; set; }
}
