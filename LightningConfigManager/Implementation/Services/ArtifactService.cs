/*
 * Packs a source directory into a zip named after a revision number, and finds the newest such zip
 * in an artifacts folder taken from options. CreateArtifactFromSource writes <revision>.zip and
 * refuses to overwrite one that already exists. GetLastArtifactRevision reads the first run of
 * digits in each .zip name and takes the largest, and GetLastArtifact uses that number to return
 * the matching file. The methods share only the artifacts directory captured at construction, so
 * revisions are known solely from file names on disk.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Brarovo.Front.Api.LightningConfigManager.Implementation.Exceptions;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Exceptions;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Options;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;

namespace Brarovo.Front.Api.LightningConfigManager.Implementation.Services
{
    public class ArtifactService : IArtifactService
    {
        private readonly ILogger<ArtifactService> _logger;
        private readonly DirectoryInfo _artifactsDirectory;

        public ArtifactService(
            ILogger<ArtifactService> logger,
            IOptions<ArtifactsServiceOptions> options)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            // The directory is captured once and is neither created nor checked here, so GetFiles
            // in the lookup methods throws if it is missing.
            _artifactsDirectory = options.Value.ArtifactsDirectory;
        }

        public FileInfo CreateArtifactFromSource(DirectoryInfo sourceDirectory, int revisionNumber)
        {
            _logger.LogTrace("Try to creating zip from {0}", sourceDirectory.FullName);

            // Path to the directory to be zipped
            if (!sourceDirectory.Exists)
            {
                throw new DirectoryNotFoundException($"Source directory not found: {sourceDirectory}");
            }

            var archiveName = $"{revisionNumber}.zip";
            // Example: revision 42 gives 42.zip directly inside the artifacts directory.
            var artifactFileInfo = new FileInfo(Path.Combine(_artifactsDirectory.FullName, archiveName));

            if (artifactFileInfo.Exists)
            {
                // An existing archive for the revision is never overwritten; the caller gets
                // ArtifactWasExistException instead.
                throw new ArtifactWasExistException(artifactFileInfo.Name);
            }

            using (var zipStream = artifactFileInfo.OpenWrite())
            using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Create))
            {
                // An explicit stack walks the tree depth first without recursion; each item pairs
                // a real directory with the relative path its files take inside the archive.
                var directoriesToProcess = new Stack<(string SourceDir, string ArchivePath)>();
                // Start processing from the root
                directoriesToProcess.Push((sourceDirectory.FullName, string.Empty));

                while (directoriesToProcess.Count > 0)
                {
                    var (currentDir, currentArchivePath) = directoriesToProcess.Pop();
                    // Add files from the current directory to the archive
                    foreach (var filePath in Directory.GetFiles(currentDir))
                    {
                        // At the root the archive path is empty, so Path.Combine yields the bare
                        // file name; a file in subfolder sub becomes sub and the file name joined
                        // with the platform separator.
                        var entryName = Path.Combine(currentArchivePath, Path.GetFileName(filePath));
                        archive.CreateEntryFromFile(filePath, entryName);
                        _logger.LogTrace("Added {0} to zip", entryName);
                    }
                    // Add the child directories to the stack for processing.
                    foreach (var subdir in Directory.GetDirectories(currentDir))
                    {
                        var newArchivePath = Path.Combine(currentArchivePath, Path.GetFileName(subdir));
                        directoriesToProcess.Push((subdir, newArchivePath));
                    }
                }

                _logger.LogDebug("Zip created successfully at {0}", artifactFileInfo.FullName);
            }

            // Refresh reloads the length and timestamps, which were cached as "not existing"
            // before the write started; it runs once the archive and its stream are closed.
            artifactFileInfo.Refresh();
            return artifactFileInfo;
        }

        public FileInfo GetLastArtifact()
        {
            var revision = GetLastArtifactRevision();

            // An empty folder yields -1, and 0 is also treated here as meaning no artifact exists.
            if (revision <= 0)
            {
                throw new ArtifactNotFoundException();
            }

            // The file is chosen by matching the revision text as a substring of the name, taking
            // the first .zip that contains it.
            var lastArtifact = _artifactsDirectory.GetFiles().Where(file => file.Extension == ".zip")
                .FirstOrDefault(file => file.Name.Contains(revision.ToString()));

            if (lastArtifact == null)
            {
                throw new ArtifactNotFoundException();
            }

            return lastArtifact;
        }

        public int GetLastArtifactRevision()
        {
            // Extension is compared with exact, case-sensitive equality, so only names ending in
            // lowercase .zip count.
            var files = _artifactsDirectory.GetFiles().Where(file => file.Extension == ".zip").ToList();

            if (files.Count == 0)
            {
                return -1;
            }
            // Each name contributes its first run of digits: 12.zip gives 12, and rev7_3.zip gives
            // 7.
            var numbers = files.Select(file => int.Parse(Regex.Match(file.Name, @"\d+").Value)).ToList();

            // Example: 3.zip and 12.zip give [3, 12], sorted descending, so 12 is returned.
            return numbers.OrderByDescending(number => number).ToList().FirstOrDefault();
        }
    }
}
