/*
 * Simulates a dimensioner by generating random X/Y/Z readings on a background task, formatting
 * each as text and parsing it back into Dimensions. Start cancels any earlier run, then launches
 * the loop with a fresh token. Stop cancels that token and clears the rolling buffer that
 * UseLastReading reads from. The loop reports parsed readings through ReadingReceived and injects
 * periodic errors and interruptions between them.
 */
using JetBrains.Annotations;
using Evrelin.Scale.Collections;
using Evrelin.Scale.Contracts;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Utils;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Evrelin.Scale.Mock.Devices;

[UsedImplicitly]
public sealed class MockDimensioner : IDimensioner, IComponentMetaProvider
{
    /// <summary>
    /// Holds recent parsed readings; it is cleared on Stop so that UseLastReading does not return a
    /// reading from an earlier run.
    /// </summary>
    private readonly RollingBuffer<Dimensions> rollingBuffer;
    private CancellationTokenSource cancellationTokenSource;

    public ComponentMeta Meta => Constants.SimulatedComponent;

    public MockDimensioner()
    {
        rollingBuffer = new(Evrelin.Scale.Constants.DefaultRollingBufferCapacity);
    }

    public void Dispose()
    {
        cancellationTokenSource?.Cancel();
        cancellationTokenSource?.Dispose();
    }

    public void Start()
    {
        // Stopping first cancels a loop that is still running, so a restart raises Stopped before
        // Started and the earlier loop exits at its next cancellation check.
        Stop();
        Started?.Invoke(this, EventArgs.Empty);
        cancellationTokenSource = new();
        // The token is captured locally because Stop nulls the field; each loop keeps watching the
        // token of its own run.
        var cancellationToken = cancellationTokenSource.Token;
        _ = Task.Run(() => StartCore(cancellationToken));
    }

    public void Stop()
    {
        if (cancellationTokenSource is not null)
        {
            cancellationTokenSource.Cancel();
            cancellationTokenSource = null;
            rollingBuffer.Clear();
            Stopped?.Invoke(this, EventArgs.Empty);
        }
    }

    public Dimensions UseLastReading()
    {
        return rollingBuffer.LastOrDefault();
    }
    
    private async Task StartCore(CancellationToken cancellationToken)
    {
        // The 1.5 s startup pause takes no token, so a Stop made during it is only seen at the
        // loop's first check, and then no reading is produced.
        await Task.Delay(1_500);
        await InfiniteLoopAsync(cancellationToken);
    }

    private async Task InfiniteLoopAsync(CancellationToken cancellationToken)
    {
        var r = new Random();
        var iteration = 0;
        while (!cancellationToken.IsCancellationRequested)
        {
            iteration++;
            // r.Next(25, 33) yields 25 to 32, and adding a fraction below 1 puts each axis in [25,
            // 33), e.g. 27 + 0.4123 = 27.4123 cm.
            var x = r.Next(25, 33) + r.NextDouble();
            var y = r.Next(25, 33) + r.NextDouble();
            var z = r.Next(25, 33) + r.NextDouble();
            var unit = "cm";

            // Invariant formatting keeps a period as the decimal separator whatever the culture,
            // e.g. "X: 27.41230 cm Y: ...", before the text is parsed back.
            ProduceOutput(FormattableString.Invariant($"X: {x:N5} {unit} Y: {y:N5} {unit} Z: {z:N5} {unit}"));

            // Every tenth iteration reports an error. Because that check comes first, the
            // interruption branch fires only on odd multiples of 25 (25, 75, 125), never on 50 or
            // 100.
            if (iteration % 10 == 0)
            {
                ProduceError("Error reading");
                await Task.Delay(500);
            }
            else if (iteration % 25 == 0)
            {
                ProduceInterruption("Simulated fault");
                await Task.Delay(500);
            }

            // The base pace is one reading per 300 ms, or 800 ms on iterations that also raise an
            // error or interruption.
            await Task.Delay(300);
        }
    }

    private void ProduceOutput(string data)
    {
        ParseUtils.TryParseDimensions(data, out var dimensions, out var exception);
        // A parse failure is reported through ErrorReceived with the exception message, or with a
        // fallback that quotes the raw text, and nothing is buffered.
        if (dimensions is null)
        {
            var message = exception?.Message ?? $"Could not parse reading '{data}'";
            ErrorReceived?.Invoke(this, message);
            return;
        }

        // The reading is buffered before the event is raised, so handlers that call UseLastReading
        // see this reading.
        rollingBuffer.Add(dimensions);
        ReadingReceived?.Invoke(this, dimensions);
    }

    private void ProduceError(string data)
    {
        ErrorReceived?.Invoke(this, data);
    }

    private void ProduceInterruption(string data)
    {
        var exception = new ApplicationException(data);
        // The interruption is only signalled; the loop keeps running after it.
        Interrupted?.Invoke(this, exception);
    }

    public event EventHandler Started;
    public event EventHandler Stopped;
    public event EventHandler<Exception> Interrupted;
    public event EventHandler<Dimensions> ReadingReceived;
    public event EventHandler<DimensionerAxis> AxisReadingReceived;
    public event EventHandler<Exception> ReadingLost;
    public event EventHandler<string> ErrorReceived;
    public event EventHandler<ComponentMeta> MetaChanged;
    public event EventHandler<DimensionerStatus> StatusReceived;
}
