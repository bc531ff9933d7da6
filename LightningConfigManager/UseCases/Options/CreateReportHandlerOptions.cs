using System.IO;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Options;

/// <summary>
/// The folder the CSV reports are written to.
/// </summary>
public class CreateReportHandlerOptions
{
    public DirectoryInfo TargetDirectory { get; set; }
}
