/*
 * Exception types for faults in the settings file. InvalidParameter and InvalidElementAttribute
 * each build a fixed message that asks the reader to check that file.
 * CalvaraConfigurationException only passes a message and an inner exception to the base
 * Exception.
 */
using System;

namespace Brarovo.Front.Api.BrivoVo.Exceptions
{
    public class InvalidParameter : Exception
    {
        public InvalidParameter(string invalidParamName) : base(
            $"The parameter '{invalidParamName}' is not used in the system. Please check the settings file.")
        {
        }
    }

    public class InvalidElementAttribute : Exception
    {
        /// <summary>
        /// The element argument is expected to be the element's XML text, so the message shows the
        /// whole offending element.
        /// </summary>
        public InvalidElementAttribute(string attributeName, string element) : base(
            $"The attribute '{attributeName}' in the element '{element}' is empty or contains only whitespace. Please check the settings file.")
        {
        }
    }

    public class CalvaraConfigurationException : Exception
    {
        public CalvaraConfigurationException()
        {
        }

        public CalvaraConfigurationException(string message) : base(message)
        {
        }

        public CalvaraConfigurationException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
