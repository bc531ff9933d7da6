/*
 * Lists the terminals of the host's terminal group whose names begin with a configured prefix, and
 * maps each one to a Terminal value object. The operation service supplies the group and its
 * terminals, and the mapper converts only the entries that pass the filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Options;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models.ValueObjects;
using Brarovo.Front.Api.LightningConfigManager.Implementation.Options;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.Implementation.Services;

public class PosTerminalProvider : ITerminalProvider
{
    private readonly string _prefixTerminal;
    private readonly IOperationService _operationService;
    private readonly IMyMapper<ITerminal, Terminal> _mapper;
    
    public PosTerminalProvider(
        IOperationService operationService,
        IOptions<TerminalServiceOptions> options,
        IMyMapper<ITerminal, Terminal> mapper)
    {
        _operationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
        _mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
        _prefixTerminal = options.Value.PrefixTerminal;
    }

    public List<Terminal> GetTerminals()
    {
        // StartsWith ignores case, so prefix pos matches POS-01; an empty prefix, the options
        // default, matches every terminal.
        var terminals = _operationService
            .GetTerminalsGroupTerminals(
                _operationService.GetHostTerminalsGroup())
            .Where(t => t.Name.StartsWith(_prefixTerminal, StringComparison.OrdinalIgnoreCase))
            .ToList();

        return terminals
            .Select(t => _mapper.MapTo(t))
            .ToList();
    }
}
