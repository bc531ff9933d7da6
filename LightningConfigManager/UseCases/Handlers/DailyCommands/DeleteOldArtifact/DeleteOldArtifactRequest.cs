/*
 * Command request naming a directory and a retention period in days for DeleteOldArtifactHandler;
 * the values are stored unchecked, so zero or negative days make any file created before now
 * eligible for deletion.
 */
using Brarovo.Front.Api.LightningConfigManager.Entities.Models;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.DailyCommands.DeleteOldArtifact;

public class DeleteOldArtifactRequest : IMyCommandRequest
{
   public int DaysToKeep { get; }
   
   public string ArtifactDirectory { get; }
   
   public DeleteOldArtifactRequest(int daysToKeep, string artifactDirectory)
   {
      DaysToKeep = daysToKeep;
      ArtifactDirectory = artifactDirectory;
   }
}
