/*
 * Converts the contract report-type enum into the domain enum, mapping each member to the member
 * with the same name. Six members map through; any other value, such as an undefined cast integer,
 * throws ArgumentOutOfRangeException rather than falling back to a default.
 */
using System;
using Brarovo.Front.Api.LightningConfigManager.Contracts;
using Brarovo.Front.Api.LightningConfigManager.Entities.Enums;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.Implementation.Mappers
{
    public class ConsumerReportTypeMapper : IMyMapper<ConsumerReportTypeDto, ConsumerReportType>
    {
        public ConsumerReportType MapTo(ConsumerReportTypeDto source)
        {
            switch (source)
            {
                case ConsumerReportTypeDto.Debug:
                    return ConsumerReportType.Debug;
                case ConsumerReportTypeDto.Alert:
                    return ConsumerReportType.Alert;
                case ConsumerReportTypeDto.Load:
                    return ConsumerReportType.Load;
                case ConsumerReportTypeDto.Reboot:
                    return ConsumerReportType.Reboot;
                case ConsumerReportTypeDto.Apply:
                    return ConsumerReportType.Apply;
                case ConsumerReportTypeDto.Error:
                    return ConsumerReportType.Error;
                default:
                    // Unlike the report-type text in ConsumerReportInfoMapper, which falls back to
                    // a label, this throws, so a new DTO member needs its own case here.
                    throw new ArgumentOutOfRangeException(nameof(source), source, null);
            }
        }
    }
}
