/*
 * A terminal's id and name, as the terminal provider lists them.
 */
using System;

namespace Brarovo.Front.Api.LightningConfigManager.Entities.Models.ValueObjects
{
    public class Terminal
    {
        public Terminal(Guid id, string name)
        {
            Id = id;
            Name = name;
        }

        public Guid Id { get; }
        public string Name { get; }
    }
}
