/*
 * A command naming, by internal id, the stored configuration job to process.
 */
namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.ConfigJob.Command
{
    public class ConfigurationJobRequest
    {
        public int ConfigurationJobId { get; set; }
    }
}
