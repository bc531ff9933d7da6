/*
 * Fetches the buttons, codes and screens layouts as XML through the cloud API service and bundles
 * them, with their shared revision, into a NewConfigurationData. The three fetches run one after
 * another, and the revision parser must report the same number for all three documents. Any
 * failure on the way, whether a failed call, text that is not XML or mismatched revisions, is
 * logged and turned into a null result, so callers check for null rather than catch.
 */
using Microsoft.Extensions.Logging;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models.ValueObjects;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using System;
using System.Text;
using System.Xml;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Exceptions;

namespace Brarovo.Front.Api.LightningConfigManager.Implementation.Services
{
    public class CloudDataService : ICloudDataService
    {
        private readonly ICloudApiService _cloudApiService;
        private readonly ILogger<CloudDataService> _logger;
        private readonly IConfigurationDataParser _configurationDataParser;

        public CloudDataService(
            ICloudApiService cloudApiService,
            ILogger<CloudDataService> logger,
            IConfigurationDataParser configurationDataParser
        )
        {
            _cloudApiService = cloudApiService ?? throw new ArgumentNullException(nameof(cloudApiService));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _configurationDataParser = configurationDataParser;
        }

        public NewConfigurationData TryGetData()
        {
            try
            {
                // The order is fixed and the first fetch that throws stops the rest, so a failed
                // buttons call makes no codes or screens request.
                var buttons = GetButtons();
                var codes = GetCodes();
                var screens = GetScreens();

                var revision = GetDataRevision(buttons.Xml, codes.Xml, screens.Xml);

                return new NewConfigurationData(revision, buttons, codes, screens);
            }
            catch (Exception exc)
            {
                _logger.LogError(exc, exc.Message);
                // Null is the only failure signal; the exception itself is not passed on.
                return null;
            }
        }
        
        private (byte[] ByteResult, XmlDocument Xml) GetButtons()
        {
            //URI for getting Button Layout
            _logger.LogInformation("Getting layouts for Buttons...");
            return FetchAndParseXml(BraratroApiUrls.Buttons);
        }

        private (byte[] ByteResult, XmlDocument Xml) GetCodes()
        {
            //URI for getting Barcode Layout
            _logger.LogInformation("Getting layouts for Codes...");
            return FetchAndParseXml(BraratroApiUrls.Codes);
        }

        private (byte[] ByteResult, XmlDocument Xml) GetScreens()
        {
            //URI for getting Screens Layout
            _logger.LogInformation("Getting layouts for Screens...");
            return FetchAndParseXml(BraratroApiUrls.Screens);
        }

        private (byte[] ByteResult, XmlDocument Xml) FetchAndParseXml(string url)
        {
            var xmlDoc = new XmlDocument();
            // CallWeb already retries and throws when every attempt fails, so an exception here
            // means the route gave no usable text.
            var xmlResult = _cloudApiService.CallWeb(url);
            // LoadXml throws XmlException for text that is not well-formed XML, which TryGetData
            // turns into null.
            xmlDoc.LoadXml(xmlResult);
            // The bytes are the UTF-8 encoding of the same text that was parsed, so both parts of
            // the tuple describe one response.
            return new(Encoding.UTF8.GetBytes(xmlResult), xmlDoc);
        }

        private int GetDataRevision(XmlDocument buttonsXml, XmlDocument codesXml, XmlDocument screensXml)
        {
            var requestRevision = _configurationDataParser.ParseRevision(buttonsXml);
            var codesRevision = _configurationDataParser.ParseRevision(codesXml);
            var screenRevision = _configurationDataParser.ParseRevision(screensXml);

            // Example: 106367, 106367 and 106368 fail here, while three equal values return that
            // value.
            if (requestRevision != codesRevision || requestRevision != screenRevision ||
                screenRevision != codesRevision)
            {
                throw new DataRevisionsNotMatches(requestRevision, codesRevision, screenRevision);
            }

            return requestRevision;
        }
    }
}
