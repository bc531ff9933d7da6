/*
 * Base exception for URL parsing failures; it passes the message to Exception unchanged.
 */
using System;

namespace Brarovo.Front.Api.LightningConfigManager.Implementation.Exceptions
{
    public class UrlParsingException : Exception
    {
        public UrlParsingException(string message)
            : base(message)
        {
        }
    }
}
