/*
 * Reports that the incoming data has the same revision as the stored artifact, so nothing is new.
 */
using System;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Exceptions
{
    public class RevisionAlreadyMatchesException : Exception
    {
        public RevisionAlreadyMatchesException(int revision)
            : base($"Revision error: current {revision} revision actual exist")
        {
        }
    }
}
