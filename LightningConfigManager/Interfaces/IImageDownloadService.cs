/*
 * Downloads an image from a URL and returns its bytes.
 */
namespace Brarovo.Front.Api.LightningConfigManager.Interfaces
{
    public interface IImageDownloadService
    {
        byte[] DownloadImage(string url);
    }
}
