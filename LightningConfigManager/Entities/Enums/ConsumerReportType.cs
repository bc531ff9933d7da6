/*
 * The report kinds kept on a job, member for member as ConsumerReportTypeDto.
 */
namespace Brarovo.Front.Api.LightningConfigManager.Entities.Enums
{
    public enum ConsumerReportType
    {
        Debug,
        Alert,
        Load,
        Reboot,
        Apply,
        Error
    }
}
