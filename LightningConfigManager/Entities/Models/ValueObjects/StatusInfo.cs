/*
 * A job status together with the time it was set. ConfigurationJob replaces it whole on each
 * change instead of editing it.
 */
using System;
using Brarovo.Front.Api.LightningConfigManager.Entities.Enums;

namespace Brarovo.Front.Api.LightningConfigManager.Entities.Models.ValueObjects
{
    public class StatusInfo
    {
        public StatusInfo(JobStatus jobStatus, DateTime time)
        {
            JobStatus = jobStatus;
            Time = time;
        }

        public JobStatus JobStatus { get; }
        public DateTime Time { get; }
    }
}
