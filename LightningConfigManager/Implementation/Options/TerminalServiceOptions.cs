/*
 * Holds the name prefix that PosTerminalProvider matches, ignoring case, to pick terminals.
 */
namespace Brarovo.Front.Api.LightningConfigManager.Implementation.Options;

public class TerminalServiceOptions
{
    public string PrefixTerminal { get; set; } = string.Empty;
}
