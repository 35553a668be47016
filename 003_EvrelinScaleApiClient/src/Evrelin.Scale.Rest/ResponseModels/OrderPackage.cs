namespace Evrelin.Scale.Rest.ResponseModels;

/// <summary>
/// A package of an order in the app integration.
/// </summary>
public sealed record OrderPackage(int ID);
