namespace Brarovo.Front.Api.LightningConfigManager.Entities.Models
{
    /// <summary>
    /// An entity that a repository stores under its Id.
    /// </summary>
    public abstract class Identity
    {
        public int Id { get; set; }
    }
}
