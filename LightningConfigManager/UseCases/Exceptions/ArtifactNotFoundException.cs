using System;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Exceptions
{
    /// <summary>
    /// Can be thrown when artifact is not exists
    /// (not created for example)
    /// </summary>
    public class ArtifactNotFoundException : Exception
    {
    }
}
