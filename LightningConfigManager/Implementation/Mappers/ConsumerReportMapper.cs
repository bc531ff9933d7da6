/*
 * Turns a configuration job into a report DTO for display, replacing its type, status and recorded
 * exception with fixed Russian text. The error text and the recommendation come from two parallel
 * switches on the same exception, so a new exception type needs an arm in both, in matching order.
 * A job with no error info gets empty strings for both, and unrecognised enum values and
 * exceptions get generic fallback labels instead of throwing.
 */
using System;
using Brarovo.Front.Api.CloudApi.Client;
using Brarovo.Front.Api.LightningConfigManager.Entities.Enums;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models.ValueObjects;
using Brarovo.Front.Api.LightningConfigManager.Implementation.Exceptions;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Exceptions;
using Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.Report;

namespace Brarovo.Front.Api.LightningConfigManager.Implementation.Mappers
{
    public class ConsumerReportMapper : IMyMapper<ConfigurationJob, JobReportDto>
    {
        public JobReportDto MapTo(ConfigurationJob job)
        {
            // Arguments are external job id, type label, status label, creation time, error text
            // and recommendation; job.Status must be non-null because its JobStatus is read
            // directly.
            return new JobReportDto(job.ExternalJobId, JobTypeString(job.JobType), JobStatusString(job.Status.JobStatus), job.CreateTime, JobErrorInfoString(job.ErrorInfo), ErrorRecommendationsMap(job.ErrorInfo));
        }

        private static string ErrorRecommendationsMap(JobErrorInfo jobErrorInfo)
        {
            // No error info means there is nothing to recommend, so the result is an empty string
            // rather than the contact-support fallback.
            if (jobErrorInfo == null)
            {
                return string.Empty;
            }

            // Arms are tried top to bottom and also match subclasses, so a subtype must sit above
            // its base: RevisionParsingException derives from UrlParsingException and is listed
            // first, otherwise the compiler rejects its arm as already handled.
            // BitmapParsingException and FilepathParsingException have no arms of their own and
            // take the URL arm.
            return jobErrorInfo.Exception switch
            {
                ArtifactNotFoundException _ => "Проверьте правильность пути к файлу архива с конфигурацией или его наличие в системе.",
                ConfigurationDataNotFoundException _ => "Убедитесь, что данные конфигурации доступны и правильно загружены.",
                ConfigurationJobNotFound _ => "Убедитесь, что задача конфигурации существует и доступна.",
                DataRevisionsNotMatches _ => "Сравните и исправьте при необходимости ревизии данных в источниках, чтобы они совпадали.",
                UseCases.Exceptions.EntityNotFoundException _ => "Проверьте существование и доступность файлов конфигурации.",
                RevisionAlreadyMatchesException _ => "Попробуйте обновить ревизию и повторить.",
                RevisionMismatchException _ => "Попробуйте обновить ревизию и повторить.",
                CloudApiClientException _ => "Проверьте подключение к API и убедитесь, что XML файлы доступны для загрузки.",
                RevisionParsingException _ => "Проверьте корректность структуры XML файла и попробуйте снова его загрузить.",
                UrlParsingException _ => "Проверьте правильность ссылки URL в XML файле.",
                ImageDownloadException _ => "Убедитесь в доступности изображений и попробуйте загрузить их снова.",
                _ => "Для решения этой ошибки обратитесь к технической поддержке."
            };
        }

        private static string JobErrorInfoString(JobErrorInfo jobErrorInfo)
        {
            if (jobErrorInfo == null)
            {
                return string.Empty;
            }

            // Same arm order as the recommendations switch. The entity arm names the UseCases type
            // explicitly; the Implementation.Exceptions EntityNotFoundException, which derives
            // straight from Exception, matches no arm and gets the unknown-error label, as does
            // ArtifactWasExistException.
            return jobErrorInfo.Exception switch
            {
                ArtifactNotFoundException _ => "Файл архива не найден.",
                ConfigurationDataNotFoundException _ => "Данные конфигурации не найдены.",
                ConfigurationJobNotFound _ => "Задача конфигурации не найдена.",
                DataRevisionsNotMatches _ => "Ревизии данных не совпадают.",
                UseCases.Exceptions.EntityNotFoundException _ => "Файл конфигурации не найден.",
                RevisionAlreadyMatchesException _ => "Ревизия уже соответствует актуальной версии.",
                RevisionMismatchException _ => "Получена более старая версия ревизии данных.",
                CloudApiClientException _ => "Не удалось скачать XML файлы.",
                RevisionParsingException _ => "Ошибка при разборе XML файла.",
                UrlParsingException _ => "Ошибка при разборе URL в XML файле.",
                ImageDownloadException _ => "Ошибка при скачивании картинок.",
                _ => "Неизвестная ошибка."
            };
        }

        private static string JobTypeString(ConfigurationJobTypes jobType)
        {
            string readableJobType;
            switch (jobType)
            {
                case ConfigurationJobTypes.Initialization:
                    readableJobType = "Инициализационная задача.";
                    break;
                case ConfigurationJobTypes.ExternalUpdate:
                    readableJobType = "Внешнее обновление";
                    break;
                // Only two job types have labels; any other value gets a generic unknown-type
                // label.
                default:
                    readableJobType = "Неизвестный тип задачи";
                    break;
            }
            return readableJobType;
        }

        private static string JobStatusString(JobStatus jobStatus)
        {
            string readableJobStatus;
            switch (jobStatus)
            {
                case JobStatus.Accepted:
                    readableJobStatus = "Создан";
                    break;
                case JobStatus.Processing:
                    readableJobStatus = "В работе";
                    break;
                case JobStatus.Completed:
                    readableJobStatus = "Выполнен";
                    break;
                case JobStatus.CompletedWithFailure:
                    readableJobStatus = "Завершен с ошибкой";
                    break;
                // Any status besides the four listed, such as an undefined cast value, shows as an
                // unknown-status label.
                default:
                    readableJobStatus = "Неизвестный статус";
                    break;
            }
            return readableJobStatus;
        }
    }
}
