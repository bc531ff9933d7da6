/*
 * Signals that no configuration data could be fetched, always with the same fixed message.
 */
using System;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Exceptions
{
    public class ConfigurationDataNotFoundException : Exception
    {
        public ConfigurationDataNotFoundException() : base("Couldn't get the configuration data from braratro.")
        {
        }
    }
}
