/*
 * Lists the terminals, each with an id and a name.
 */
using System.Collections.Generic;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models.ValueObjects;

namespace Brarovo.Front.Api.LightningConfigManager.Interfaces
{
    public interface ITerminalProvider
    {
        List<Terminal> GetTerminals();
    }
}
