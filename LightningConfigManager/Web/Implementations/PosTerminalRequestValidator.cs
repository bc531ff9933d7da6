/*
 * Checks a caller's plug-in module id against the ids the operation service reports. A match
 * returns at once; otherwise the OnlyLog policy writes a warning and lets the request go on, while
 * any other policy value, including the default Throw, throws UnauthorizedAccessException.
 */
using System;
using System.Linq;
using Microsoft.Extensions.Logging;
using Brarovo.Front.Api.LightningConfigManager.Implementation;

namespace Brarovo.Front.Api.LightningConfigManager.Web.Implementations
{
    /// <summary>
    /// Accepts requests only from the plug-in modules that the host has loaded; the policy says
    /// whether an unknown caller is refused or only logged.
    /// </summary>
    public class PosTerminalRequestValidator : IPosTerminalRequestValidator
    {
        private readonly IOperationService _operationService;
        private readonly ILogger<PosTerminalRequestValidator> _logger;
        /// <summary>
        /// Defaults to Throw when the container supplies no value.
        /// </summary>
        private readonly ValidationPolicyTypes _policy;

        public PosTerminalRequestValidator(
            IOperationService operationService,
            ILogger<PosTerminalRequestValidator> logger,
            ValidationPolicyTypes policy = ValidationPolicyTypes.Throw)
        {
            _operationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _policy = policy;
        }

        public void Validate(int callerPluginModuleId)
        {
            // The id list is requested on every call rather than cached here.
            if (_operationService.GetPluginModuleIds().Contains(callerPluginModuleId))
            {
                return;
            }

            var message = $"The plug-in module {callerPluginModuleId} is unknown to the host.";
            if (_policy == ValidationPolicyTypes.OnlyLog)
            {
                _logger.LogWarning(message);
                return;
            }

            throw new UnauthorizedAccessException(message);
        }
    }
}
