/*
 * Declares a two-member enum whose values are Throw and OnlyLog.
 */
namespace Brarovo.Front.Api.LightningConfigManager.Implementation
{
    public enum ValidationPolicyTypes
    {
        Throw,
        OnlyLog
    }
}
