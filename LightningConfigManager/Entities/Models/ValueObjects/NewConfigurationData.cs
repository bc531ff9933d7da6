/*
 * Holds one revision's three layouts as the raw bytes received, plus the parsed XmlDocument of the
 * buttons layout only. The constructor drops the parsed documents of codes and screens.
 */
using System.Xml;

namespace Brarovo.Front.Api.LightningConfigManager.Entities.Models.ValueObjects
{
    /// <summary>
    /// The three layouts of one revision as received, and the parsed buttons layout.
    /// </summary>
    public class NewConfigurationData
    {
        /// <summary>
        /// Each tuple pairs a layout's bytes with its parsed document.
        /// </summary>
        public NewConfigurationData(
            int revision,
            (byte[] ByteResult, XmlDocument Xml) buttons,
            (byte[] ByteResult, XmlDocument Xml) codes,
            (byte[] ByteResult, XmlDocument Xml) screens)
        {
            Revision = revision;
            ButtonsData = buttons.ByteResult;
            Buttons = buttons.Xml;
            CodesData = codes.ByteResult;
            ScreensData = screens.ByteResult;
        }

        public int Revision { get; }
        public byte[] ButtonsData { get; }
        public byte[] CodesData { get; }
        public byte[] ScreensData { get; }
        public XmlDocument Buttons { get; }
    }
}
