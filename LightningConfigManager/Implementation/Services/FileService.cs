/*
 * Writes a byte array to a path, creating the file or truncating an existing one, then logs the
 * path.
 */
using Microsoft.Extensions.Logging;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using System;
using System.IO;

namespace Brarovo.Front.Api.LightningConfigManager.Implementation.Services
{
    public class FileService : IFileService
    {
        private readonly ILogger<FileService> _logger;
        
        public FileService(ILogger<FileService> logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }
        
        public void SaveToFile(byte[] data, string filePath)
        {
            // FileMode.Create replaces any existing contents; the containing directory must
            // already exist, or FileStream throws.
            using (var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                fileStream.Write(data, 0, data.Length);
            }
            _logger.LogTrace("Data saved successfully to {0}", filePath);
        }
    }
}
