/*
 * Disposable device reading a hardware key either as a raw long or as a HardwareKey.
 */
using System;
using global::Evrelin.Scale.Core.Records;

namespace Evrelin.Scale.Contracts;

public interface IHardwareKeyDevice : IDisposable
{
    long? TryReadRaw();
    HardwareKey? TryReadHardwareKey();
    HardwareKey ReadHardwareKey();
}
