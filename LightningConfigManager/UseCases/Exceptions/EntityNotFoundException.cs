/*
 * Reports that no entity exists for an external job id, printed in hyphenated form.
 */
using System;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Exceptions
{
    public class EntityNotFoundException : Exception
    {
        public EntityNotFoundException(Guid externalJobId)
            : base($"Could not fount entity with external job id {externalJobId:D}")
        {
        }
    }
}
