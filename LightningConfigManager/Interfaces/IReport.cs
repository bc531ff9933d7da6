namespace Brarovo.Front.Api.LightningConfigManager.Interfaces
{
    /// <summary>
    /// A row of a CSV report.
    /// </summary>
    public interface IReport
    {
    }
}
