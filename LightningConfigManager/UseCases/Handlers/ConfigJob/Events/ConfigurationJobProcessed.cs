/*
 * Event that carries a ConfigurationJob entity as its payload; the constructor stores the
 * reference as given, without a null check.
 */
using Brarovo.Front.Api.LightningConfigManager.Entities.Models;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.ConfigJob.Events;

public class ConfigurationJobProcessed : IMyEvent
{
    public Entities.Models.ConfigurationJob Entity { get; }

    public ConfigurationJobProcessed(Entities.Models.ConfigurationJob entity)
    {
        Entity = entity;
    }
}
