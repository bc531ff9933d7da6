/*
 * Calls a web API route and returns its answer as a string.
 */
namespace Brarovo.Front.Api.LightningConfigManager.Interfaces
{
    public interface ICloudApiService
    {
        string CallWeb(string apiRoute);
    }
}
