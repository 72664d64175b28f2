/*
 * Declares the error identifiers: the error systems, error types and application codes, the
 * internal databus errors, and the service failure reasons and severities. Enum members take
 * implicit values counting up from zero in declaration order, so inserting a member renumbers
 * every member after it.
 */
namespace Dalvovo.Application
{
    public enum ErrorSystem
    {
        Application,
        PI,
    }

    public enum ErrorType
    {
        Unknown,
        ApplicationError,
        TelematicError,
        ReplayFileNotExist,
    }

    public enum ApplicationErrorCode
    {
        LocalizationError,
    }
}

namespace Dalvovo.Application.Managers.Errors
{
    /// <summary>
    /// Error groups passed as the group code of IErrorManager.RaiseError.
    /// </summary>
    public static class Errors
    {
        public const int Internal = 100;
    }

    public enum InternalErrors
    {
        DatabusNonExistentKey,
        DatabusUnexpectedDataType,
    }
}

namespace Dalvovo.Application.Services
{
    public enum ServiceFailedReason
    {
        ConfigurationError,
    }

    public enum ServiceFailedSeverity
    {
        Critical,
    }

    public enum ServicesError
    {
        ServiceFailed,
    }

    public enum ServicesErrorSeverity
    {
        Error,
    }
}
