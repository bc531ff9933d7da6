using System.IO;
using System.Reflection;

namespace Brarovo.Front.Api.BrivoVo
{
    public static class ConfigurationHelpers
    {
        /// <summary>
        /// The folder of the plug-in's assembly, where its settings files lie; the host's working
        /// directory is another one.
        /// </summary>
        public static string GetExecuteAssemblyDirectory()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }
    }
}
