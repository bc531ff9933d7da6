/*
 * Maps a source object to a destination, such as a job to a report row.
 */
namespace Brarovo.Front.Api.LightningConfigManager.Interfaces
{
    public interface IMyMapper<in TSource, out TDest>
    {
        TDest MapTo(TSource source);
    }
}
