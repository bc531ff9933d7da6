/*
 * Carries two disagreeing revisions; the job handler uses it when the stored revision is higher
 * than the incoming one.
 */
using System;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Exceptions
{
    public class RevisionMismatchException : Exception
    {
        public RevisionMismatchException(int currentRevision, int actualRevision)
            : base($"Revision error: current {currentRevision} actual {actualRevision}")
        {
        }
    }
}
