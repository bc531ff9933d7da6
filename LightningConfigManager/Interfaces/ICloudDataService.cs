/*
 * Gets one revision's configuration data as NewConfigurationData.
 */
using Brarovo.Front.Api.LightningConfigManager.Entities.Models.ValueObjects;

namespace Brarovo.Front.Api.LightningConfigManager.Interfaces
{
    public interface ICloudDataService
    {
        NewConfigurationData TryGetData();
    }
}
