// Stand-in for the MileLio host: its exception types, as the plug-in uses them.
using System;

namespace MileLio.Commons.Exceptions
{
    public enum ExceptionType
    {
        SYSTEM,
        VALIDATION,
        Validation,
        WithoutRetry,
        ErrorDeComunicacion,
        Warning,
        EXEC_MDP_SOAP_INVALID_ENDPOINT_URL
    }

    public class BusinessException : Exception
    {
        public ExceptionType Tipo { get; }

        public BusinessException(string message) : this(message, ExceptionType.SYSTEM)
        {
        }

        public BusinessException(string message, ExceptionType tipo) : base(message)
        {
            Tipo = tipo;
        }
    }

    public class ErrorDeProgramacionException : Exception
    {
        public ErrorDeProgramacionException(string message) : base(message)
        {
        }
    }
}
