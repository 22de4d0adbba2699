/*
 * Pairs a success flag with a value. CreateFailure leaves Value at default(T), so callers check
 * Success before reading Value; a default-constructed instance also reads as a failure.
 */
namespace ValbeVan.Desktop.Common.Services
{
    internal struct OperationResult<T>
    {
        public bool Success { get; }
        public T Value { get; }

        private OperationResult(bool success, T value)
        {
            Success = success;
            Value = value;
        }

        public static OperationResult<T> CreateSuccess(T value)
        {
            return new OperationResult<T>(success: true, value);
        }

        public static OperationResult<T> CreateFailure()
        {
            return new OperationResult<T>(success: false, default);
        }

    }
}
