/*
 * Runs one configuration job: it loads the job, fetches the newest configuration data from the
 * cloud service and compares its revision with the last local artifact. Newer data is written to a
 * per-job temp folder together with downloaded button icons, packed into a new artifact and
 * announced. Otherwise an Initial job is completed from the local artifact, and every other
 * outcome records an error on the job. In both the normal and the failure path the job is saved
 * before the processed event is raised, and failures of either event are only logged.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Brarovo.Front.Api.LightningConfigManager.Entities.Enums;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models.ValueObjects;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Exceptions;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.ConfigJob.Events;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Options;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.ConfigJob.Command
{
    public class ConfigurationJobHandler : IMyCommandHandler<ConfigurationJobRequest>, IMyCommandRequest
    {
        private readonly IEventPublisher<NewArtifactCreated> _artifactEventPublisher;
        private readonly IArtifactService _artifactService;
        private readonly ICloudDataService _cloudDataService;
        private readonly IConfigurationDataParser _configurationDataParser;
        private readonly IMyEventHandler<ConfigurationJobProcessed> _configurationEventHandler;
        private readonly IFileService _fileService;
        private readonly IImageDownloadService _imageDownloadService;
        /// <summary>
        /// Name of the icon folder created inside each job's temp folder; it comes from options and
        /// is not checked here.
        /// </summary>
        private readonly string? _imageSubDirectoryName;
        private readonly ILogger<ConfigurationJobHandler> _logger;
        private readonly IRepository<Entities.Models.ConfigurationJob> _repository;
        /// <summary>
        /// Parent folder under which each job creates, and later deletes, its own working
        /// subfolder.
        /// </summary>
        private readonly DirectoryInfo _tempDirectory;
        /// <summary>
        /// Joined with the external job id in N format (32 hex digits, no hyphens), so each job
        /// gets its own temp subfolder name.
        /// </summary>
        private const string JobSubDirectoryNamePrefix = "ConfigurationJobHandler_";

        public ConfigurationJobHandler(
            ILogger<ConfigurationJobHandler> logger,
            IOptions<ConfigurationJobHandlerOptions> options,
            ICloudDataService cloudDataService,
            IFileService fileService,
            IConfigurationDataParser configurationDataParser,
            IImageDownloadService imageDownloadService,
            IRepository<Entities.Models.ConfigurationJob> repository,
            IArtifactService artifactService,
            IMyEventHandler<ConfigurationJobProcessed> configurationEventHandler,
            IEventPublisher<NewArtifactCreated> artifactEventPublisher)
        {
            _cloudDataService = cloudDataService ?? throw new ArgumentNullException(nameof(cloudDataService));
            _fileService = fileService ?? throw new ArgumentNullException(nameof(fileService));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _configurationDataParser = configurationDataParser ?? throw new ArgumentNullException(nameof(configurationDataParser));
            _imageDownloadService = imageDownloadService ?? throw new ArgumentNullException(nameof(imageDownloadService));
            _repository = repository ?? throw new ArgumentNullException(nameof(repository));
            _artifactService = artifactService ?? throw new ArgumentNullException(nameof(artifactService));
            _configurationEventHandler = configurationEventHandler;
            _artifactEventPublisher = artifactEventPublisher;

            if (options is null)
            {
                throw new ArgumentNullException(nameof(options));
            }
            // Both settings are copied once here and reused for every job this instance handles.
            this._tempDirectory = options.Value.TempDirectory;
            this._imageSubDirectoryName = options.Value.ImageSubDirectory;
        }

        /// <summary>
        /// Failures inside the try block never propagate. The job is marked as errored and saved,
        /// the processed event is still raised, and a warning is logged.
        /// </summary>
        public void Handle(ConfigurationJobRequest request)
        {
            // Looked up by internal id; the external id is used only for logging, the temp folder
            // name and error messages.
            var jobEntity = _repository.GetById(request.ConfigurationJobId);
            var externalJobId = jobEntity.ExternalJobId;
            if (jobEntity == null)
            {
                throw new ConfigurationJobNotFound(externalJobId);
            }

            try
            {
                _logger.LogInformation("Starting job {0} resolving.", externalJobId.ToString("D"));

                // Only changes the in-memory job; nothing is persisted until the repository update
                // after a branch has run.
                jobEntity.SetActive();

                var newData = _cloudDataService.TryGetData();
                // A negative value means no local artifact exists, as the Initial branch checks.
                var lastRevision = _artifactService.GetLastArtifactRevision();

                // Only strictly newer data builds an artifact: with local revision 5, incoming 6
                // is processed, while incoming 5, 4 or none falls through to the branches below.
                if (newData is not null && lastRevision < newData.Revision)
                {
                    ArtifactInfo artifactInfo = ProcessNewData(externalJobId, newData);
                    jobEntity.SetDone(artifactInfo);

                    // Published before the repository update, so subscribers can hear of the
                    // artifact before the job is saved.
                    InvokeArtifactWasCreateEvent(artifactInfo);

                    _logger.LogInformation("New configuration data with revision {0} has been created. Preview revision {1}.",
                        artifactInfo.Revision.ToString(), lastRevision.ToString());
                }
                else if (jobEntity.JobType == ConfigurationJobTypes.Initial)
                {
                    // This branch comes before the null and equal checks, so an Initial job never
                    // gets those errors; without a local artifact it throws into the catch block.
                    if (lastRevision < 0) { throw new ArtifactNotFoundException(); }

                    FileInfo artifactFile = _artifactService.GetLastArtifact();

                    // Reuses the existing file and revision, so no new artifact is built or
                    // announced in this case.
                    var artifactInfo = new ArtifactInfo(lastRevision, artifactFile);
                    jobEntity.SetDone(artifactInfo);

                    _logger.LogInformation("The configuration data was restored from the local artifact with the revision. {0}.", lastRevision.ToString());
                }
                else if (newData is null)
                {
                    // For an Update job, missing data is logged at information level and stored as
                    // the job's error instead of being thrown.
                    var error = new ConfigurationDataNotFoundException();
                    _logger.LogInformation(error.Message);

                    jobEntity.SetError(error);
                }
                else if (lastRevision == newData.Revision)
                {
                    // Equal revisions, e.g. stored 5 and incoming 5, mean nothing new; this is
                    // stored as the job's error.
                    var error = new RevisionAlreadyMatchesException(lastRevision);
                    _logger.LogInformation(error.Message);

                    jobEntity.SetError(error);
                }
                else
                {
                    // Reached only when the stored revision is higher, e.g. stored 7 and incoming
                    // 6.
                    var error = new RevisionMismatchException(lastRevision, newData.Revision);
                    _logger.LogInformation(error.Message);

                    jobEntity.SetError(error);
                }

                // Saves the outcome of whichever branch ran.
                _repository.Update(jobEntity);

                InvokeConfigurationProcessedEvent(jobEntity);
            }
            catch (Exception ex)
            {
                // Also catches a failure of the repository update in the try block, in which case
                // the update is attempted again here.
                jobEntity.SetError(ex);
                _repository.Update(jobEntity);
                InvokeConfigurationProcessedEvent(jobEntity);

                _logger.LogWarning(ex, "Error processing job {0}", externalJobId.ToString("D"));
            }
        }

        /// <summary>
        /// Logs instead of rethrowing, so a failing event handler cannot turn a finished job into
        /// an errored one through the catch block.
        /// </summary>
        private void InvokeConfigurationProcessedEvent(Entities.Models.ConfigurationJob jobEntity)
        {
            try
            {
                _configurationEventHandler.Handle(new ConfigurationJobProcessed(jobEntity));
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.Message);
            }
        }

        /// <summary>
        /// Follows the same log-and-continue rule, so a publish failure does not undo an artifact
        /// that was built successfully.
        /// </summary>
        private void InvokeArtifactWasCreateEvent(ArtifactInfo artifactInfo)
        {
            try
            {
                _artifactEventPublisher.Publish(new NewArtifactCreated(artifactInfo));
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.Message);
            }
        }

        /// <summary>
        /// Builds an artifact from new data in a temp folder named after the external job id and
        /// returns its revision and file; the folder is deleted in the finally block whether
        /// building succeeds or not.
        /// </summary>
        private ArtifactInfo ProcessNewData(Guid externalJobId, NewConfigurationData newData)
        {
            DirectoryInfo? tempDirectory = null;
            try
            {
                var jobSubDirectoryName = $"{JobSubDirectoryNamePrefix}{externalJobId:N}";
                tempDirectory = new DirectoryInfo(Path.Combine(this._tempDirectory.FullName, jobSubDirectoryName));
                // Create does nothing if the folder already exists.
                tempDirectory.Create();

                var revision = newData.Revision;

                // All three XML parts and the icons are written before the artifact is built, so
                // the folder holds every source file at that point.
                _fileService.SaveToFile(newData.ButtonsData, Path.Combine(tempDirectory.FullName, "ButtonsProduct.xml"));
                _fileService.SaveToFile(newData.CodesData, Path.Combine(tempDirectory.FullName, "Codes.xml"));
                _fileService.SaveToFile(newData.ScreensData, Path.Combine(tempDirectory.FullName, "ScreenProduct.xml"));

                var imageTempSubDirectory = tempDirectory.CreateSubdirectory(this._imageSubDirectoryName);
                DownloadButtonIconsToDirectory(newData.Buttons, imageTempSubDirectory);

                // Packs the whole temp folder, so it must run after every file has been written
                // and before the cleanup.
                FileInfo artifactFile = _artifactService.CreateArtifactFromSource(tempDirectory, revision);

                _logger.LogInformation("Artifact was created: {0}", artifactFile.FullName);

                return new ArtifactInfo(revision, artifactFile);
            }
            finally
            {
                // Cleaning garbage
                if (tempDirectory != null && tempDirectory.Exists)
                {
                    _logger.LogDebug("Try to delete temp directory.");
                    // A recursive delete removes the XML files and the icon subfolder; if it
                    // throws, that exception replaces any error from the try block.
                    tempDirectory.Delete(true);
                }
            }
        }

        /// <summary>
        /// Parses the button bitmap entries from the buttons XML, downloads each image by its file
        /// path and saves it under the entry's bitmap name in the given folder, skipping names that
        /// resolve outside it.
        /// </summary>
        private void DownloadButtonIconsToDirectory(System.Xml.XmlDocument doc, DirectoryInfo tempDirectory)
        {
            List<ButtonsBitMapData> buttonsBitMapData = _configurationDataParser.ParseButtonsBitmapData(doc);

            var imagesCounter = buttonsBitMapData.Count;
            _logger.LogInformation("Images count: {0}. Downloading...", imagesCounter.ToString());
            for (int i = 0; i < imagesCounter; i++)
            {
                var item = buttonsBitMapData[i];
                var imageBytes = _imageDownloadService.DownloadImage(item.Filepath);

                if (imageBytes != Array.Empty<byte>())
                {
                    // GetFullPath resolves segments such as .., so a name like ..\x.png is judged
                    // by where it really lands.
                    var imageFilePath = Path.GetFullPath(Path.Combine(tempDirectory.FullName, item.Bitmap));

                    if (!IsInsideDirectory(imageFilePath, tempDirectory))
                    {
                        _logger.LogWarning("Image file name {0} points outside of the image directory and is skipped.", item.Bitmap);
                        continue;
                    }

                    _fileService.SaveToFile(imageBytes, imageFilePath);
                    // Uses the loop index, so the count jumps past any skipped entries.
                    _logger.LogTrace("Progress: {0} from {1} downloaded.", (i + 1).ToString(), imagesCounter.ToString());
                }
            }
            _logger.LogInformation("Images downloading completed.");
        }

        /// <summary>
        /// Decides by a case-insensitive prefix test on the full path whether it lies under the
        /// folder.
        /// </summary>
        private static bool IsInsideDirectory(string fullPath, DirectoryInfo directory)
        {
            // Adding exactly one separator keeps a sibling such as images2 from matching a folder
            // named images, and trimming first avoids a doubled separator.
            var basePath = directory.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                + Path.DirectorySeparatorChar;
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
    }
}
