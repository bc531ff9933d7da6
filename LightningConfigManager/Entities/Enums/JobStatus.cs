namespace Brarovo.Front.Api.LightningConfigManager.Entities.Enums
{
    /// <summary>
    /// A new job, named New by the factory, is the Accepted job of the report mapper.
    /// </summary>
    public enum JobStatus
    {
        New = 0,
        Accepted = New,
        Processing = 1,
        Completed = 2,
        CompletedWithFailure = 3
    }
}
