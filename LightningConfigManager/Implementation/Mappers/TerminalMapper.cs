/*
 * Copies only a terminal's Id and Name into a new Terminal value object; a null terminal throws
 * NullReferenceException.
 */
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models.ValueObjects;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.Implementation.Mappers
{
    public class TerminalMapper : IMyMapper<ITerminal, Terminal>
    {
        public Terminal MapTo(ITerminal terminal)
        {
            return new Terminal(terminal.Id, terminal.Name);
        }
    }
}
