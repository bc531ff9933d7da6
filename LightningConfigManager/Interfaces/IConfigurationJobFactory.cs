/*
 * Creates an initial or update job for an external job id; the queue service stores and queues it.
 */
using System;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models;

namespace Brarovo.Front.Api.LightningConfigManager.Interfaces
{
    public interface IConfigurationJobFactory
    {
        ConfigurationJob CreateInitialJob(Guid externalJobId);
        ConfigurationJob CreateUpdateJob(Guid externalJobId);
    }
}
