namespace Evrelin.Scale.Rest.ResponseModels;

/// <summary>
/// The result of a hub method, as the server sends it.
/// </summary>
public record RestResult(bool IsSuccessful, string? Message = null);

/// <summary>
/// The result of a hub method with its data, as the server sends it.
/// </summary>
public record RestResult<T>(bool IsSuccessful, T Data, string? Message = null) : RestResult(IsSuccessful, Message);
