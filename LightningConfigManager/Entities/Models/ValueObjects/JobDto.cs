namespace Brarovo.Front.Api.LightningConfigManager.Entities.Models.ValueObjects
{
    /// <summary>
    /// The pushed report: a job under its key.
    /// </summary>
    public class JobDto<TKey, TValue>
    {
        public JobDto(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public TKey Key { get; }
        public TValue Value { get; }
    }
}
