/*
 * Checks the job handler settings during options validation and fails on the first problem found.
 */
using Microsoft.Extensions.Options;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Options;

public class ConfigurationJobHandlerOptionsValidation : IValidateOptions<ConfigurationJobHandlerOptions>
{
    public ValidateOptionsResult Validate(string name, ConfigurationJobHandlerOptions options)
    {
        // A missing or nonexistent temp folder fails first, so the sub-directory name is checked
        // only once the folder exists.
        if (options.TempDirectory is null || !options.TempDirectory.Exists)
        {
            return ValidateOptionsResult.Fail("The temp directory does not exist.");
        }

        return string.IsNullOrWhiteSpace(options.ImageSubDirectory)
            ? ValidateOptionsResult.Fail("The image subdirectory is not set.")
            : ValidateOptionsResult.Success;
    }
}
