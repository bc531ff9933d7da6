/*
 * Reports that no entity matched the given integer id, embedding that id in the message.
 */
using System;

namespace Brarovo.Front.Api.LightningConfigManager.Implementation.Exceptions
{
    public class EntityNotFoundException: Exception
    {
        public EntityNotFoundException(int id) 
            : base("Could not found entity by id " + id)
        {
        }
    }
}
