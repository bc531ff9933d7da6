/*
 * URL parsing error for revision data; the message defaults to empty, leaving only the fixed
 * prefix.
 */
namespace Brarovo.Front.Api.LightningConfigManager.Implementation.Exceptions
{
    public class RevisionParsingException : UrlParsingException
    {
        public RevisionParsingException(string message = "")
            : base("Revision parsing exception. " + message)
        {
        }
    }
}
