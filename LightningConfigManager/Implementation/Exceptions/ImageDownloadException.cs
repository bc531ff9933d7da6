/*
 * Wraps an image download failure, putting a fixed download-error phrase before the caller's
 * message.
 */
using System;

namespace Brarovo.Front.Api.LightningConfigManager.Implementation.Exceptions
{
    public class ImageDownloadException : Exception
    {
        public ImageDownloadException(string message) : base("Error downloading image. " + message)
        {
        }
    }
}
