namespace Evrelin.Scale.Rest.ResponseModels;

/// <summary>
/// A team account imported from the app integration.
/// </summary>
public sealed record SellerCloudAccount(string Team, string ImportedBy);
