using Microsoft.Extensions.Logging;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.External.Dimensioner.Core.Contracts;
using Evrelin.Scale.External.Dimensioner.Core.Factories;
using Evrelin.Scale.External.Dimensioner.Core.Records;
using System.Collections.Concurrent;

namespace Evrelin.Scale.External.Dimensioner.Core.Implementations;

public class TripletDimensionerManager : ITripletDimensionerManager
{
    private readonly IDimensionerSerialPortProvider dimensionerSerialPortProvider;
    private readonly IDimensionerManager dimensionerManager;
    private readonly ILogger logger;

    public TripletDimensionerManager(
        IDimensionerSerialPortProvider dimensionerSerialPortProvider,
        IDimensionerManager dimensionerManager,
        ILogger logger)
    {
        this.dimensionerSerialPortProvider = dimensionerSerialPortProvider;
        this.dimensionerManager = dimensionerManager;
        this.logger = logger;
    }

    public async Task UseSerialDevicesAsync(
        string portNameA,
        string portNameB,
        string portNameC,
        DimensionerReadingEvents dimensionerReadingEvents,
        Distance readingOffset,
        bool log,
        CancellationToken cancellationToken)
    {
        var portNames = new List<string>
        {
            portNameA,
            portNameB,
            portNameC,
        };

        // Kick off validation to ensure they are all different axes
        await ValidateSerialPortsAsync(portNames);

        // Kick off actual serial port listeners
        await ReadFromSerialPortsAsync(portNames, dimensionerReadingEvents, readingOffset, log, cancellationToken);
    }

    public async Task UseAutoDetectedSerialDevicesAsync(
        DimensionerReadingEvents dimensionerReadingEvents,
        Distance readingOffset,
        bool log,
        CancellationToken cancellationToken)
    {
        var portNames = await AutoDetectSupportedDevicesPortNames();

        // Kick off validation to ensure they are all different axes
        await ValidateSerialPortsAsync(portNames);

        // Since we've found these - we know they are validated now
        var portNameA = portNames.ElementAt(0);
        var portNameB = portNames.ElementAt(1);
        var portNameC = portNames.ElementAt(2);

        await UseSerialDevicesAsync(
            portNameA,
            portNameB,
            portNameC,
            dimensionerReadingEvents,
            readingOffset,
            log,
            cancellationToken);
    }

    private async Task<IEnumerable<string>> AutoDetectSupportedDevicesPortNames()
    {
        return (await dimensionerSerialPortProvider.ListSupportedDevices())
            .Select(device => device.PortName)
            .ToList();
    }

    private async Task ValidateSerialPortsAsync(IEnumerable<string> portNames)
    {
        // This whole method is here to ensure we don't treat a single axis as if all axis are there.
        // For example if we have somehow connected the same axis twice - this method will catch that!

        var axes = new List<DimensionerAxis?>();

        foreach (var portName in portNames)
        {
            using var port = await dimensionerManager.InitializeSerialPortAsync(portName);

            if (port == null)
                continue;

            axes.Add(port.Axis);
        }

        var error = dimensionerSerialPortProvider.ValidateAxes(axes);

        if (error != null)
            throw error;
    }

    private async Task ReadFromSerialPortsAsync(
        IEnumerable<string> portNames,
        DimensionerReadingEvents dimensionerReadingEvents,
        Distance readingOffset,
        bool log,
        CancellationToken cancellationToken)
    {
        // Used to store reader task info for each port
        var map = new ConcurrentDictionary<string, DimensionerReadingTask>();

        // Kick off all port reader tasks in a loop
        foreach (var portName in portNames)
        {
            var portCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);

            // Run reader task for this port
            var task = Task.Run(() => dimensionerManager.UseSerialDeviceAsync(portName, portCancellationTokenSource, dimensionerReadingEvents, readingOffset, log));

            // Record it
            map[portName] = DimensionerReadingTaskFactory.Create(task, portCancellationTokenSource);
        }

        try
        {
            // Freeze map onto dictionary - immutable
            while (!cancellationToken.IsCancellationRequested)
            {
                //We wont stay in this loop, the only way out is if we've been asked to cancell or a port reader task fails!

                var frozen = map.ToDictionary(pair => pair.Key, pair => pair.Value);
                var portReaderTasks = frozen.Values.Select(value => value.Task).ToList();

                Task firstFinishedPortReaderTask;

                try
                {
                    // This awaits until any Task completes
                    // I hate this syntax!
                    firstFinishedPortReaderTask = await Task.WhenAny(portReaderTasks);
                }
                catch (TaskCanceledException exception)
                {
                    // Shouldn't need this - but that's what the debugger tells us...
                    firstFinishedPortReaderTask = exception.Task!;
                }
                catch
                {
                    // Re-throw so we can see why we've fallen over
                    throw;
                }

                if (cancellationToken.IsCancellationRequested)
                    break; // In case we are cancelled

                if (firstFinishedPortReaderTask == null)
                    throw new InvalidProgramException(); // Should never happen

                var problematicPortNames = frozen.Where(pair => pair.Value.Task.IsCompleted).Select(pair => pair.Key).ToList();

                var currentPortNames = await AutoDetectSupportedDevicesPortNames();

                if (!portNames.SequenceEqual(currentPortNames))
                    break; // In case the port list has changed

                // Recreate any problematic port readers
                foreach (var problematicPortName in problematicPortNames)
                {
                    var portCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);

                    // The finished reader's token source is replaced below
                    frozen[problematicPortName].CancellationTokenSource.Dispose();

                    // Task vs Func, LongRunning vs DenyChildAttach etc. 
                    var portReaderTask = Task.Run(() => dimensionerManager.UseSerialDeviceAsync(problematicPortName, portCancellationTokenSource, dimensionerReadingEvents, readingOffset, log));

                    // Record any errors and make sure we set the new cancellation token source so we can cancel it if required
                    // The outer loop should exit at some point and we will call cancel on the newly created port reader for any problematic ports
                    map.AddOrUpdate(
                        problematicPortName,
                        DimensionerReadingTaskFactory.Create(portReaderTask, portCancellationTokenSource),
                        (_, _) => DimensionerReadingTaskFactory.Create(portReaderTask, portCancellationTokenSource));

                    // It doesn't kill the running task but new read linked to cancellation will close the port and cease to do anything (like calling events etc)
                }
            }
        }
        finally
        {
            foreach (var dimensionerReadingTask in map.Values)
            {
                if (!dimensionerReadingTask.CancellationTokenSource.IsCancellationRequested) // No need to cancel twice
                    dimensionerReadingTask.CancellationTokenSource.Cancel();

                dimensionerReadingTask.CancellationTokenSource.Dispose();
            }
        }
    }
}
