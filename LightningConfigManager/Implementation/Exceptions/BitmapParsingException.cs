/*
 * URL parsing error raised when bitmap nodes are missing, prefixing that fact to the caller's
 * message.
 */
namespace Brarovo.Front.Api.LightningConfigManager.Implementation.Exceptions
{
    public class BitmapParsingException : UrlParsingException
    {
        public BitmapParsingException(string message)
            : base("Bitmap nodes not found. " + message)
        {
        }
    }
}
