/*
 * A job moves from its created status to Processing through SetActive, then to Completed with an
 * artifact through SetDone, or to CompletedWithFailure with an error through SetError. Each step
 * replaces Status with a new StatusInfo stamped with local time. Terminal reports are kept in a
 * private list that AddReport and ConsumerReports both lock, and readers get a snapshot copy that
 * later additions do not change. IsReportSent is set only by ReportSent and is never cleared.
 */
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.LightningConfigManager.Entities.Enums;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models.ValueObjects;

namespace Brarovo.Front.Api.LightningConfigManager.Entities.Models
{
    /// <summary>
    /// A configuration job: its status, the artifact it made or restored or the error it ended
    /// with, the reports the terminals sent for its artifact, and whether its report was pushed.
    /// </summary>
    public class ConfigurationJob : Identity
    {
        private readonly List<ConsumerReportInfo> _consumerReports = new();

        public ConfigurationJob(Guid externalJobId, ConfigurationJobTypes jobType, DateTime createTime, StatusInfo status)
        {
            ExternalJobId = externalJobId;
            JobType = jobType;
            CreateTime = createTime;
            Status = status;
        }

        public Guid ExternalJobId { get; }
        public ConfigurationJobTypes JobType { get; }
        public DateTime CreateTime { get; }
        public StatusInfo Status { get; private set; }
        public JobErrorInfo ErrorInfo { get; private set; }
        public ArtifactInfo ArtifactInfo { get; private set; }
        public bool IsReportSent { get; private set; }

        public List<ConsumerReportInfo> ConsumerReports
        {
            get
            {
                lock (_consumerReports)
                {
                    // A copy is returned, so callers can iterate it while AddReport keeps adding
                    // under the lock.
                    return new List<ConsumerReportInfo>(_consumerReports);
                }
            }
        }

        public void SetActive()
        {
            Status = new StatusInfo(JobStatus.Processing, DateTime.Now);
        }

        public void SetDone(ArtifactInfo artifactInfo)
        {
            ArtifactInfo = artifactInfo;
            Status = new StatusInfo(JobStatus.Completed, DateTime.Now);
        }

        /// <summary>
        /// ArtifactInfo is left as it was, so a job that fails without completing has no artifact
        /// revision.
        /// </summary>
        public void SetError(Exception exception)
        {
            ErrorInfo = new JobErrorInfo(exception);
            Status = new StatusInfo(JobStatus.CompletedWithFailure, DateTime.Now);
        }

        /// <summary>
        /// Nothing resets this, so a report counts as sent for good.
        /// </summary>
        public void ReportSent()
        {
            IsReportSent = true;
        }

        public void AddReport(ConsumerReportInfo report)
        {
            lock (_consumerReports)
            {
                _consumerReports.Add(report);
            }
        }
    }
}
