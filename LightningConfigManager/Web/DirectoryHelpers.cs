using System.IO;

namespace Brarovo.Front.Api.LightningConfigManager.Web
{
    /// <summary>
    /// The artifacts and reports folders beside the plug-in's assembly, created when missing.
    /// </summary>
    public static class DirectoryHelpers
    {
        public static DirectoryInfo GetTargetDirectory()
        {
            return GetDirectory("Artifacts");
        }

        public static DirectoryInfo GetReportDirectory()
        {
            return GetDirectory("Reports");
        }

        private static DirectoryInfo GetDirectory(string name)
        {
            return Directory.CreateDirectory(Path.Combine(BrivoVo.ConfigurationHelpers.GetExecuteAssemblyDirectory(), name));
        }
    }
}
