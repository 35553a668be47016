namespace Evrelin.Scale.Rest.ResponseModels;

/// <summary>
/// An account of a company that does not use the app integration.
/// </summary>
public sealed record StandaloneAccount(string CompanyName, string Email);
