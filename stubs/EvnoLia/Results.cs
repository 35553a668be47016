// Stand-in for the maker's EvnoLia.Results library (not served): success or error of an operation, with its data.
namespace EvnoLia.Results;

public record Result(bool IsSuccessful, string? Message = null, string? Source = null);

public record Result<T>(bool IsSuccessful, T Data, string? Message = null, string? Source = null)
    : Result(IsSuccessful, Message, Source);

public record ValueResult<T>(bool IsSuccessful, T Data, string? Message = null, string? Source = null)
    : Result<T>(IsSuccessful, Data, Message, Source) where T : struct;

public static class ResultFactory
{
    public static Result Success() => new(true);

    public static Result<T> Success<T>(T data) => new(true, data);

    public static ValueResult<T> SuccessValue<T>(T data) where T : struct => new(true, data);

    public static Result Error(string message, string? source = null) => new(false, message, source);

    public static Result<T> Error<T>(string message, string? source = null) => new(false, default!, message, source);

    public static ValueResult<T> ErrorValue<T>(string message, string? source = null) where T : struct => new(false, default, message, source);
}
