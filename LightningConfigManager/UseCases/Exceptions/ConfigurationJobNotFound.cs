/*
 * Signals a missing configuration job, naming either its external job id or the artifact revision
 * that was searched for.
 */
using System;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Exceptions
{
    public class ConfigurationJobNotFound : Exception
    {
        public ConfigurationJobNotFound(Guid externalJobId)
            : base($"Could not found job by external id {externalJobId:D}")
        {
        }

        public ConfigurationJobNotFound(int revisionNumber) : base($"Could not found jov by revision {revisionNumber}")
        {

        }
    }
}
