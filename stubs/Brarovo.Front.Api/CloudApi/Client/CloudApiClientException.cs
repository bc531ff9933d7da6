// Stand-in for the Front API's cloud API client: a call that failed.
using System;

namespace Brarovo.Front.Api.CloudApi.Client
{
    public class CloudApiClientException : Exception
    {
        public CloudApiClientException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }
}
