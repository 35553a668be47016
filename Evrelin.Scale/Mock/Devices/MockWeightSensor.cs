/*
 * Simulates a tareable weight sensor. Each ReadWeight draws a random raw value in [0, 5000), adds
 * it to a rolling buffer and returns, in grams, the average of the buffer window for the requested
 * iterations. The three tare operations share ChangeTare, which raises TareCalculating, obtains
 * the new tare, clears the buffer, stores the tare and raises TareCalculated.
 */
using JetBrains.Annotations;
using Evrelin.Scale.Collections;
using Evrelin.Scale.Contracts;
using Evrelin.Scale.Core.Extensions;
using Evrelin.Scale.Core.Factories;
using Evrelin.Scale.Core.Records;
using System;
using System.Linq;
using System.Threading;

namespace Evrelin.Scale.Mock.Devices;

[UsedImplicitly]
public sealed class MockWeightSensor : IWeightSensor, ITareable, IComponentMetaProvider
{
    private readonly Random random;
    private readonly RollingValueBuffer<Double> rollingBuffer;
    private Weight tare;

    public ComponentMeta Meta => Constants.SimulatedComponent;

    public MockWeightSensor()
    {
        random = new();
        rollingBuffer = new(Evrelin.Scale.Constants.DefaultRollingBufferCapacity);
    }

    public bool DeviceSupportsTaring => true;
    public Weight Tare => tare;

    public Weight ReadWeight(Int32 iterations)
    {
        var raw = ReadRaw();
        rollingBuffer.Add(raw);
        var average = rollingBuffer.Window(iterations).Average();
        // A null average falls back to zero grams instead of reaching WeightFactory.
        if (average is null) return Weight.Zero.InGrams();
        return WeightFactory.Grams(average.Value);
    }

    public Weight CalculateTare(Int32 iterations)
    {
        return ChangeTare(() =>
        {
            // The caller is blocked for 500 ms, then gets a random tare in [0, 1000) grams.
            Thread.Sleep(500);
            return WeightFactory.Grams(RandomSmallNumber());
        });
    }

    public Weight ZeroOutTare()
    {
        return ChangeTare(() => Weight.Zero);
    }

    public Weight SetTare(Weight tare)
    {
        return ChangeTare(() => tare);
    }

    public Double ReadRaw()
    {
        return RandomLargeNumber();
    }

    public void Dispose()
    {
    }

    private Double RandomLargeNumber()
    {
        return random.NextDouble() * 5000;
    }

    private Double RandomSmallNumber()
    {
        return random.NextDouble() * 1000;
    }

    private Weight ChangeTare(Func<Weight> tareFactory)
    {
        TareCalculating?.Invoke(this, EventArgs.Empty);
        var weight = tareFactory();
        // Clearing drops samples taken under the old tare, so the next ReadWeight averages only
        // new samples.
        rollingBuffer.Clear();
        tare = weight;
        TareCalculated?.Invoke(this, weight);
        return weight;
    }

    public event EventHandler TareCalculating;
    public event EventHandler<Weight> TareCalculated;
    public event EventHandler<ComponentMeta> MetaChanged;
}
