namespace Evrelin.Scale.Core.Records;

/// <summary>
/// A package of an order in the app integration.
/// </summary>
public sealed record OrderPackage(int ID);
