/*
 * Fails options validation unless the report target folder is set and already exists; the folder
 * is not created here.
 */
using Microsoft.Extensions.Options;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Options;

public class CreateReportHandlerOptionsValidation : IValidateOptions<CreateReportHandlerOptions>
{
    public ValidateOptionsResult Validate(string name, CreateReportHandlerOptions options)
    {
        return options.TargetDirectory is null || !options.TargetDirectory.Exists
            ? ValidateOptionsResult.Fail("The report directory does not exist.")
            : ValidateOptionsResult.Success;
    }
}
