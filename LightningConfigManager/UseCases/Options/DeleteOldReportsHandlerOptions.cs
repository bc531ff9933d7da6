/*
 * Age limit in days and folder for removing old reports.
 */
using System.IO;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Options;

public class DeleteOldReportsHandlerOptions
{
    public int DeleteReportsOlderThanDays { get; set; }
    public DirectoryInfo TargetDirectory { get; set; }
}
