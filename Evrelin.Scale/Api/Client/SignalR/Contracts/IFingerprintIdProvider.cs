/*
 * Contract with a single method that returns a fingerprint ID string.
 */
namespace Evrelin.Scale.Api.Client.SignalR.Contracts;

public interface IFingerprintIdProvider
{
    string GetOrSetFingerprintId();
}
