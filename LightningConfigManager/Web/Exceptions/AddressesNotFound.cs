/*
 * Exception whose message says that a DNS lookup by host name returned no addresses.
 */
using System;

namespace Brarovo.Front.Api.LightningConfigManager.Web.Exceptions;

public class AddressesNotFound : Exception
{
    public AddressesNotFound(string hostName) : base($"Could not found addresses from DNS by host name: {hostName}")
    {
    }
}
