/*
 * Reads layout XML documents whose root element carries a revision attribute. ParseRevision
 * returns that attribute as an integer, and ParseButtonsBitmapData collects a bitmap and file path
 * pair for each Normal, Down or Marked state of every Button element, tagged with the revision
 * text. Both methods first require a root element with a non-empty revision attribute and throw
 * RevisionParsingException otherwise. The button method keeps the revision as a string and does
 * not check that it is numeric.
 */
using Microsoft.Extensions.Logging;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models.ValueObjects;
using Brarovo.Front.Api.LightningConfigManager.Implementation.Exceptions;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Brarovo.Front.Api.LightningConfigManager.Implementation.Services
{
    public class ConfigurationDataParser : IConfigurationDataParser
    {
        /// <summary>
        /// Selects Button elements at any depth of the document, not only children of the root.
        /// </summary>
        private const string ButtonXPath = "//Button";
        private const string NormalNode = "Normal";
        private const string DownNode = "Down";
        private const string MarkedNode = "Marked";
        private const string BitmapNode = "Bitmap";
        private const string FilepathNode = "Filepath";
        /// <summary>
        /// The attribute is looked up by exact, case-sensitive name on the document element.
        /// </summary>
        private const string RootRevisionAttribute = "revision";
        
        private readonly ILogger<ConfigurationDataParser> _logger;
        
        public ConfigurationDataParser(ILogger<ConfigurationDataParser> logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }
        
        public List<ButtonsBitMapData> ParseButtonsBitmapData(XmlDocument doc)
        {
            var result = new List<ButtonsBitMapData>();

            // <Layout revision="106367">
            var rootElement = doc.DocumentElement;
            if (rootElement == null)
            {
                _logger.LogWarning("Root element not found in the XML document.");
                throw new RevisionParsingException("Root element not found in the XML document.");
            }

            // GetAttribute returns an empty string rather than null when the attribute is absent,
            // which is why the check uses IsNullOrEmpty.
            var revisionAttribute = rootElement.GetAttribute(RootRevisionAttribute);
            if (string.IsNullOrEmpty(revisionAttribute))
            {
                _logger.LogWarning("Revision attribute not found in the root element.");
                throw new RevisionParsingException("Revision attribute not found in the root element.");
            }

            var buttonNodes = doc.SelectNodes(ButtonXPath);
            if (buttonNodes == null)
            {
                _logger.LogWarning("Button nodes not found.");
                throw new UrlParsingException("Button nodes not found.");
            }

            foreach (XmlNode buttonNode in buttonNodes)
            {
                // Only direct children of a Button are examined; a state node nested deeper is not
                // found.
                foreach (XmlNode child in buttonNode.ChildNodes)
                {
                    // <Button>...<Normal/Down|Marked>...
                    var isCorrectNode = child.Name is NormalNode or DownNode or MarkedNode;
                    // Names are compared case-sensitively, so a child named normal is ignored;
                    // each state node yields at most one entry, so a Button with all three states
                    // gives three.
                    if (isCorrectNode)
                    {
                        // SelectSingleNode with a bare name looks only at direct children of the
                        // state node and takes the first match.
                        var bitmapNode = child.SelectSingleNode(BitmapNode);
                        var filepathNode = child.SelectSingleNode(FilepathNode);

                        if (bitmapNode is null || string.IsNullOrEmpty(bitmapNode.InnerText))
                        {
                            _logger.LogTrace("Bitmap node not found.");
                            // A state missing either value is skipped silently rather than
                            // reported, so the result can be shorter than the number of states, or
                            // empty.
                            continue;
                        }

                        if (filepathNode is null || string.IsNullOrEmpty(filepathNode.InnerText))
                        {
                            _logger.LogTrace("Filepath node not found.");
                            continue;
                        }

                        // Every entry from one document carries the same revision string taken
                        // from the root.
                        var buttonsBitmapData = new ButtonsBitMapData(
                            bitmapNode.InnerText,
                            filepathNode.InnerText,
                            revisionAttribute
                        );

                        result.Add(buttonsBitmapData);
                    }
                }
            }

            return result;
        }
        
        public int ParseRevision(XmlDocument doc)
        {
            // <Layout revision="106367">
            var rootElement = doc.DocumentElement;
            if (rootElement == null)
            {
                _logger.LogWarning("Root element not found in the XML document.");
                throw new RevisionParsingException("Root element not found in the XML document.");
            }
            
            var revisionAttribute = rootElement.GetAttribute(RootRevisionAttribute);
            if (string.IsNullOrEmpty(revisionAttribute))
            {
                _logger.LogWarning("Revision attribute not found in the root element.");
                throw new RevisionParsingException("Revision attribute not found in the root element.");
            }

            // int.TryParse uses the current culture and accepts surrounding whitespace and a
            // leading sign; 106367 parses, while 1.5 or abc fall through to the exception below.
            if (int.TryParse(revisionAttribute, out var revisionNumber))
            {
                return revisionNumber;
            }

            _logger.LogWarning("Revision attribute is not a valid integer.");
            throw new RevisionParsingException("Revision attribute is not a valid integer.");
        }
    }
}
