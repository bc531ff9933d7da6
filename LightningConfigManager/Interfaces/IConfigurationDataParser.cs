/*
 * Reads a layout XmlDocument: its revision number, and its button images with their download URLs.
 */
using System.Collections.Generic;
using System.Xml;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models.ValueObjects;

namespace Brarovo.Front.Api.LightningConfigManager.Interfaces
{
    public interface IConfigurationDataParser
    {
        List<ButtonsBitMapData> ParseButtonsBitmapData(XmlDocument doc);
        int ParseRevision(XmlDocument doc);
    }
}
