namespace Brarovo.Front.Api.LightningConfigManager.Entities.Enums
{
    /// <summary>
    /// Each job type has two names: the factory and the job handler use the first, the report
    /// mapper the second.
    /// </summary>
    public enum ConfigurationJobTypes
    {
        Initial = 0,
        Initialization = Initial,
        Update = 1,
        ExternalUpdate = Update
    }
}
