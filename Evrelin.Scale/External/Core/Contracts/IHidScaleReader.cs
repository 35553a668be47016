using EvnoLia.Results;

using Evrelin.Scale.Core.Records;
using Evrelin.Scale.External.Core.Enums;

namespace Evrelin.Scale.External.Core.Contracts;

public interface IHidScaleReader : IDisposable
{
    event Action<Weight, HidScaleStatus>? ReadingReceived;

    Result Initialize();

    Task ReadAsync(CancellationToken cancellationToken);
}
