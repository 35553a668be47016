/*
 * Contract for sensors that compute, clear or set a tare weight; the parameterless CalculateTare
 * samples Constants.WeightSensor.TareIterations readings.
 */
using Evrelin.Scale.Core.Records;

namespace Evrelin.Scale.Contracts;

public interface ITareable
{
    event EventHandler TareCalculating;
    event EventHandler<Weight> TareCalculated;

    bool DeviceSupportsTaring { get; }

    Weight Tare { get; }
    Weight CalculateTare(int iterations);
    Weight CalculateTare() => CalculateTare(Constants.WeightSensor.TareIterations);
    Weight ZeroOutTare();
    Weight SetTare(Weight tare);
}
