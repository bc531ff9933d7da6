/*
 * Command handler that deletes files in one directory whose creation time is at least DaysToKeep
 * days before the current local time. Only top-level files are examined, because
 * Directory.GetFiles is called without a search option. A missing directory only logs a warning.
 * Every failure is logged rather than thrown, so Handle does not pass exceptions to its caller.
 */
using System;
using System.IO;
using Microsoft.Extensions.Logging;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.DailyCommands.DeleteOldArtifact;

public class DeleteOldArtifactHandler : IMyCommandHandler<DeleteOldArtifactRequest>
{
   private readonly ILogger<DeleteOldArtifactHandler> _logger;

   public DeleteOldArtifactHandler(ILogger<DeleteOldArtifactHandler> logger)
   {
      _logger = logger ?? throw new ArgumentNullException(nameof(logger));
   }
   
   public void Handle(DeleteOldArtifactRequest request)
   {
      try
      {
         if (request == null)
            throw new ArgumentNullException(nameof(request));

         var directoryPath = request.ArtifactDirectory;

         if (!Directory.Exists(directoryPath))
         {
            _logger.LogWarning("Directory '" + directoryPath + "' does not exist.");
            return;
         }
         
         // now is read once so that every file is aged against the same instant; for example, with
         // DaysToKeep 7 a file created 7.2 days ago is deleted and one created 6.9 days ago is
         // kept.
         var now = DateTime.Now;
         var files = Directory.GetFiles(directoryPath);

         foreach (var file in files)
         {
            try
            {
               var fileInfo = new FileInfo(file);
               var fileAge = now - fileInfo.CreationTime;

               if (fileAge.TotalDays >= request.DaysToKeep)
               {
                  fileInfo.Delete();
                  _logger.LogInformation($"Deleted file '{file}' (age: {fileAge.TotalDays:F1} days).");
               }
            }
            catch (Exception exFile)
            {
               _logger.LogError(exFile, "Error deleting file '" + file + "': " + exFile.Message);
            }
         }
      }
      catch (Exception ex)
      {
         _logger.LogError(ex, "Error in DeleteOldArtifactHandler: " + ex.Message);
      }
   }
}
