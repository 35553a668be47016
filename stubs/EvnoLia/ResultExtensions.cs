// Stand-in for the maker's EvnoLia.Results library (not served): turning an unsuccessful result into an exception or a text.
namespace EvnoLia.Results;

public static class ResultExtensions
{
    public static void ThrowIfUnsuccessful(this Result result)
    {
        if (!result.IsSuccessful)
            throw new InvalidOperationException(result.ToFullErrorString());
    }

    public static string ToFullErrorString(this Result result) =>
        result.Source is null ? result.Message ?? "Unknown error" : $"{result.Message ?? "Unknown error"} ({result.Source})";
}
