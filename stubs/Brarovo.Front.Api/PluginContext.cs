// Stand-in for the Front API: the host sets these before it creates a plug-in.
namespace Brarovo.Front.Api
{
    public static class PluginContext
    {
        public static ILog Log { get; set; }
        public static IOperationService Operations { get; set; }
        public static INotificationService Notifications { get; set; }
    }
}
