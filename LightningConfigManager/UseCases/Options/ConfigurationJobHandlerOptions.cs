using System.IO;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Options;

/// <summary>
/// Where a job gathers its files before they are packed, and the images' folder inside it.
/// </summary>
public class ConfigurationJobHandlerOptions
{
    public DirectoryInfo TempDirectory { get; set; }
    public string ImageSubDirectory { get; set; }
}
