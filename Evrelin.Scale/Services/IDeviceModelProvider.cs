/*
 * Contract for a disposable provider that exposes a product name.
 */
namespace Evrelin.Scale.Services;

public interface IDeviceModelProvider : IDisposable
{
    string ProductName { get; }
}
