using System;
using Brarovo.Front.Api.LightningConfigManager.Entities.Enums;

namespace Brarovo.Front.Api.LightningConfigManager.Entities.Models.ValueObjects
{
    /// <summary>
    /// A report that a terminal (the consumer of the artifact) sent about it.
    /// </summary>
    public class ConsumerReportInfo
    {
        public ConsumerReportInfo(Guid consumerId, ConsumerReportType consumerReportType, string message, DateTime createTime)
        {
            ConsumerId = consumerId;
            ConsumerReportType = consumerReportType;
            Message = message;
            CreateTime = createTime;
        }

        public Guid ConsumerId { get; }
        public ConsumerReportType ConsumerReportType { get; }
        public string Message { get; }
        public DateTime CreateTime { get; }
    }
}
