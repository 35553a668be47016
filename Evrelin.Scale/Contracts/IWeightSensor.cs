/*
 * Contract for a disposable weight source; the parameterless ReadWeight samples
 * Constants.WeightSensor.WeightIterations readings, which is 1.
 */
using Evrelin.Scale.Core.Records;

namespace Evrelin.Scale.Contracts;

public interface IWeightSensor : IDisposable
{
    Weight ReadWeight() => ReadWeight(Constants.WeightSensor.WeightIterations);

    Weight ReadWeight(int iterations);
    double ReadRaw();
}
