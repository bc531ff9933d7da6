/*
 * Declares a validation check made against a caller's plugin module id.
 */
namespace Brarovo.Front.Api.LightningConfigManager.Web.Implementations
{
    public interface IPosTerminalRequestValidator
    {
        void Validate(int callerPluginModuleId);
    }
}
