/*
 * Exception whose message says that the braratro dependency was not ready within the given timeout
 * in milliseconds.
 */
using System;

namespace Brarovo.Front.Api.LightningConfigManager.Web.Exceptions;

public class BraratroDependencyTimeout : Exception
{
    public BraratroDependencyTimeout(int timeout)
        : base($"braratro dependency is not ready within the timeout period of {timeout.ToString()} milliseconds.")
    {
    }
}
