namespace Evrelin.Scale.Rest.ResponseModels;

/// <summary>
/// The account a device belongs to: an app integration team or a standalone account.
/// </summary>
public sealed record CensoredSimpleAccount(SellerCloudAccount? EvnoLiaAccount, StandaloneAccount? StandaloneAccount);
