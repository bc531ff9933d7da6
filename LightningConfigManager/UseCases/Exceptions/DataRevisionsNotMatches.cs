/*
 * Reports that the buttons, codes and screens data carry different revisions, listing all three
 * numbers in its message.
 */
using System;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Exceptions
{
    public class DataRevisionsNotMatches : Exception
    {
        public DataRevisionsNotMatches(int buttonsDataRevision, int codesDataRevision, int screensDataRevision)
            : base($"Revision not matches. Buttons {buttonsDataRevision}. Codes {codesDataRevision}. Screens {screensDataRevision}")
        {
        }
    }
}
