/*
 * Exception whose message says that no DNS address for a host name matched the given first octet.
 */
using System;

namespace Brarovo.Front.Api.LightningConfigManager.Web.Exceptions;

public class AddressNotFoundByFirstOctet : Exception
{
    public AddressNotFoundByFirstOctet(string hostname, byte firstOctet)
        : base($"Couldn't find the address using the first octet {firstOctet.ToString()} from the DNS for host: {hostname}.")
    {
    }
}
