/*
 * Saves bytes to a file path; both CSV report handlers use it.
 */
namespace Brarovo.Front.Api.LightningConfigManager.Interfaces
{
    public interface IFileService
    {
        void SaveToFile(byte[] data, string filePath);
    }
}
