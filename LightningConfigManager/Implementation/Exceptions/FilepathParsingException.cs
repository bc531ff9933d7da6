/*
 * URL parsing error for a missing filepath node, prepending that fact to the caller's message.
 */
namespace Brarovo.Front.Api.LightningConfigManager.Implementation.Exceptions
{
    public class FilepathParsingException : UrlParsingException
    {
        public FilepathParsingException(string message)
            : base("Filepath node not found. " + message)
        {
        }
    }
}
