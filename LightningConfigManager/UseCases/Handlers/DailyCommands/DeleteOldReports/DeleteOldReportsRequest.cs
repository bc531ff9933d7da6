/*
 * Command request pairing a reports directory path with the retention period in days that
 * DeleteOldReportsHandler uses; neither value is checked here.
 */
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.DailyCommands.DeleteOldReports;

public class DeleteOldReportsRequest : IMyCommandRequest
{
   public int DaysToKeep { get; }
   
   public string ReportsDirectory { get; }
   
   public DeleteOldReportsRequest(int daysToKeep, string reportsDirectory)
   {
      DaysToKeep = daysToKeep;
      ReportsDirectory = reportsDirectory;
   }
}
