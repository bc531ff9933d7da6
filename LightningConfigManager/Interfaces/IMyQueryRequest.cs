namespace Brarovo.Front.Api.LightningConfigManager.Interfaces
{
    /// <summary>
    /// A query whose answer is of type T.
    /// </summary>
    public interface IMyQueryRequest<T>
    {
    }
}
