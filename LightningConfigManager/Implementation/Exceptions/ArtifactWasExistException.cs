/*
 * Signals that an artifact file already exists, quoting its full name in the message.
 */
using System;

namespace Brarovo.Front.Api.LightningConfigManager.Implementation.Exceptions
{
    public class ArtifactWasExistException: Exception
    {
        public ArtifactWasExistException(string artifactsFileFullName)
            : base($"Artifact file exist: {artifactsFileFullName}")
        {
        }
    }
}
