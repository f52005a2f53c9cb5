using System;

namespace BRASATEC.Shared.OperationResult
{
    /// <summary>
    /// How an operation ended. A failure carries both error flags; Failure and Canceled are the
    /// same values under the names some callers use.
    /// </summary>
    [Flags]
    public enum OperationResultStatus
    {
        Success = 0,
        eError = 1,
        eErrorMessage = 2,
        Failure = eError | eErrorMessage,
        eCanceled = 4,
        Canceled = eCanceled,
    }

    public class OperationResult
    {
        public OperationResultStatus Status { get; set; }

        public string Message { get; set; }
    }

    public class OperationResult<T> : OperationResult
    {
        public T Model { get; set; }
    }
}
