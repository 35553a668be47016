/*
 * Simulates a package detection sensor by polling a detection based on the tick count on a
 * dedicated thread, storing each result in a rolling buffer and raising ReadingReceived. Start
 * creates the thread and the cancellation source whose token that thread watches. Stop,
 * StopImmediately and Dispose each cancel and dispose that source, clear the buffer and raise
 * Stopped. UseLastReading returns the newest buffered value.
 */
using JetBrains.Annotations;
using Evrelin.Scale.Collections;
using Evrelin.Scale.Contracts;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using System;
using System.Threading;

namespace Evrelin.Scale.Mock.Devices;

[UsedImplicitly]
public sealed class MockPackageDetectionSensor : IPackageDetectionSensor, IComponentMetaProvider
{
    private readonly RollingValueBuffer<Boolean> rollingBuffer;
    private CancellationTokenSource backgroundLoopCancellationTokenSource;

    public ComponentMeta Meta => Constants.SimulatedComponent;

    public MockPackageDetectionSensor()
    {
        rollingBuffer = new(Evrelin.Scale.Constants.DefaultRollingBufferCapacity);
    }

    public Boolean? UseLastReading()
    {
        return rollingBuffer.LastOrDefault();
    }

    public void Start()
    {
        var cancellationTokenSource = new CancellationTokenSource();
        // Each Start gets its own source, and the thread captures this local rather than the
        // field, so it keeps its token after Stop nulls the field.
        var thread = new Thread(() => PerformBackgroundReading(cancellationTokenSource.Token));
        thread.Start();
        backgroundLoopCancellationTokenSource = cancellationTokenSource;
        Started?.Invoke(this, EventArgs.Empty);
    }

    public void Stop()
    {
        var cancellationTokenSource = backgroundLoopCancellationTokenSource;
        // The field is cleared before cancelling, so a repeated Stop finds null and raises Stopped
        // only once per run.
        backgroundLoopCancellationTokenSource = null;
        if (cancellationTokenSource is not null)
        {
            cancellationTokenSource.Cancel();
            cancellationTokenSource.Dispose();
            rollingBuffer.Clear();
            Stopped?.Invoke(this, EventArgs.Empty);
        }
    }

    public void StopImmediately()
    {
        Stop();
    }

    public void Dispose()
    {
        Stop();
    }

    private void PerformBackgroundReading(CancellationToken token)
    {
        // Cancellation is checked once per pass, so after Stop the thread may finish its current
        // reading and sleep before it exits.
        while (!token.IsCancellationRequested)
        {
            try
            {
                var isDetected = IsObjectDetected();
                rollingBuffer.Add(isDetected);
                ReadingReceived?.Invoke(this, isDetected);
            }
            catch (Exception ex) when (!token.IsCancellationRequested)
            {
                // An exception raised while running is reported once through Interrupted and ends
                // the loop; after cancellation, the same failure ends the loop silently.
                Interrupted?.Invoke(this, ex);
                break;
            }
            catch (Exception) when (token.IsCancellationRequested)
            {
                break;
            }

            Thread.Sleep(Evrelin.Scale.Constants.PackageDetector.BackgroundInterval);
        }
    }

    private Boolean IsObjectDetected()
    {
        // Detection is true unless the millisecond tick count is a multiple of 10, e.g. 12345
        // detects and 12340 does not.
        return Environment.TickCount64 % 10 != 0;
    }

    public event EventHandler Started;
    public event EventHandler Stopped;
    public event EventHandler<Exception> Interrupted;
    public event EventHandler<Boolean?> ReadingReceived;
    public event EventHandler<Exception> ReadingLost;
    public event EventHandler<PackageDetectorStatus> StatusReceived;
    public event EventHandler<string> ErrorReceived;
    public event EventHandler<ComponentMeta> MetaChanged;
}
