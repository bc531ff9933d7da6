using System;
using System.Text.Json.Serialization;

namespace Brarovo.Front.Api.LightningConfigManager.Entities.Models.ValueObjects
{
    /// <summary>
    /// System.Text.Json cannot write an Exception, so a job's JSON shows its type and message.
    /// </summary>
    public class JobErrorInfo
    {
        public JobErrorInfo(Exception exception)
        {
            Exception = exception;
        }

        [JsonIgnore]
        public Exception Exception { get; }

        public string ErrorType => Exception?.GetType().Name;
        public string Message => Exception?.Message;
    }
}
