/*
 * Builds new configuration jobs for an external id, typed either Initial or Update. Each starts in
 * the New status, with its creation time and status time both read from the local clock.
 */
using Brarovo.Front.Api.LightningConfigManager.Entities.Enums;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models.ValueObjects;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using System;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Factories
{
    public class ConfigurationJobFactory : IConfigurationJobFactory
    {
        public ConfigurationJob CreateInitialJob(Guid externalJobId)
        {
            // DateTime.Now is read twice, so the creation and status timestamps can differ
            // slightly.
            return new ConfigurationJob(
                externalJobId,
                ConfigurationJobTypes.Initial,
                DateTime.Now,
                new StatusInfo(JobStatus.New, DateTime.Now));
        }

        /// <summary>
        /// The type matters later: only an Initial job may be completed from the local artifact
        /// when no newer data arrives.
        /// </summary>
        public ConfigurationJob CreateUpdateJob(Guid externalJobId)
        {
            return new ConfigurationJob(
                externalJobId,
                ConfigurationJobTypes.Update,
                DateTime.Now,
                new StatusInfo(JobStatus.New, DateTime.Now));
        }
    }
}
