using Evrelin.Scale.Core.Records;

namespace Evrelin.Scale.Contracts;

public interface IWeightSensor : IDisposable
{
    Weight ReadWeight() => ReadWeight(1);

    Weight ReadWeight(int iterations);
    double ReadRaw();
}
