/*
 * Turns a stored consumer report into a display DTO by replacing the consumer id with the
 * terminal's name and the report type with a fixed Russian label, while the message and creation
 * time pass through unchanged. The terminal name comes from the injected operation service on
 * every call, so mapping succeeds only if that lookup does.
 */
using System;
using Brarovo.Front.Api.LightningConfigManager.Entities.Enums;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models.ValueObjects;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Report;

namespace Brarovo.Front.Api.LightningConfigManager.Implementation.Mappers
{
    public class ConsumerReportInfoMapper : IMyMapper<ConsumerReportInfo, ConsumerReportInfoDto>
    {
        private readonly IOperationService _operationService;

        public ConsumerReportInfoMapper(IOperationService operationService)
        {
            // Rejects a missing service at construction so a null does not surface later in the
            // middle of mapping.
            _operationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
        }

        public ConsumerReportInfoDto MapTo(ConsumerReportInfo report)
        {
            // Arguments follow the DTO constructor order: terminal name, type label, message,
            // creation time; the report's ConsumerId is used as the terminal id.
            return new ConsumerReportInfoDto(
                GetTerminalName(report.ConsumerId),
                ConsumerReportTypeString(report.ConsumerReportType),
                report.Message,
                report.CreateTime);
        }

        private string GetTerminalName(Guid terminalId)
        {
            // Name is read straight from the lookup result, so if the service returns null for an
            // unknown id this throws NullReferenceException.
            return _operationService.GetTerminalById(terminalId).Name;
        }

        private static string ConsumerReportTypeString(ConsumerReportType reportType)
        {
            string readableReportType;
            switch (reportType)
            {
                case ConsumerReportType.Debug:
                    readableReportType = "Отладочное сообщение.";
                    break;
                case ConsumerReportType.Alert:
                    readableReportType = "Подтверждение уведомления";
                    break;
                case ConsumerReportType.Load:
                    readableReportType = "Подтверждение загрузки конфигурационных данных" ;
                    break;
                case ConsumerReportType.Reboot:
                    readableReportType = "Подтверждение готовности выполнить перезагрузку";
                    break;
                case ConsumerReportType.Apply:
                    readableReportType = "Подтверждение применения конфигурационных данных";
                    break;
                case ConsumerReportType.Error:
                    readableReportType = "Ошибка";
                    break;
                // Values outside the six known members get a generic unknown-type label instead of
                // an exception.
                default:
                    readableReportType = "Неизвестный тип.";
                    break;
            }

            return readableReportType;
        }
    }
}
