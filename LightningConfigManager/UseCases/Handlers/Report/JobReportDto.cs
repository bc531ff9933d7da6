/*
 * Holds one job's report values, set once by the constructor and read-only afterwards, with job
 * type, status, error and recommendation carried as strings.
 */
using System;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Report;

/// <summary>
/// The readable report of a job, a row of the job CSV report.
/// </summary>
public class JobReportDto : IReport
{
    /// <summary>
    /// Each argument is stored unchanged and none is checked, so a null error or recommendation
    /// stays null in the row.
    /// </summary>
    public JobReportDto(Guid externalJobId, string jobType, string status, DateTime createTime, string error, string recommendation)
    {
        ExternalJobId = externalJobId;
        JobType = jobType;
        Status = status;
        CreateTime = createTime;
        Error = error;
        Recommendation = recommendation;
    }

    public Guid ExternalJobId { get; }
    public string JobType { get; }
    public string Status { get; }
    public DateTime CreateTime { get; }
    public string Error { get; }
    public string Recommendation { get; }
}
