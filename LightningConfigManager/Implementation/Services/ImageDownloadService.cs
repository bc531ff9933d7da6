/*
 * Downloads an image from a URL over HTTP and returns its bytes, blocking the caller until the
 * response is fully read. The injected HttpClient and logger are required at construction, and any
 * download error is logged as a warning before being rethrown as ImageDownloadException.
 */
using Microsoft.Extensions.Logging;
using Brarovo.Front.Api.LightningConfigManager.Implementation.Exceptions;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using System;
using System.IO;
using System.Net.Http;

namespace Brarovo.Front.Api.LightningConfigManager.Implementation.Services
{
    public class ImageDownloadService : IImageDownloadService
    {
        private readonly HttpClient _httpClient;
        private readonly ILogger<ImageDownloadService> _logger;

        public ImageDownloadService(
            HttpClient httpClient,
            ILogger<ImageDownloadService> logger)
        {
            _httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// Blocks on the async calls through Result; any failure, including a non-success status,
        /// is rethrown as ImageDownloadException with only the original message.
        /// </summary>
        public byte[] DownloadImage(string url)
        {
            try
            {
                _logger.LogTrace("Try to download for {0}", url);
                // The response, its stream and the memory stream are disposed when the method
                // exits, on both the return and the exception paths.
                using var response = _httpClient.GetAsync(url).Result;
                response.EnsureSuccessStatusCode();
                using var imageStream = response.Content.ReadAsStreamAsync().Result;
                using var memoryStream = new MemoryStream();
                // The whole body is buffered in memory, and ToArray then copies it into a new
                // array of exactly that length.
                imageStream.CopyTo(memoryStream);
                _logger.LogTrace("Image downloaded success from {0}", url);
                return memoryStream.ToArray();
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Error downloading image from {0}", url);
                throw new ImageDownloadException(e.Message);
            }
        }
    }
}
