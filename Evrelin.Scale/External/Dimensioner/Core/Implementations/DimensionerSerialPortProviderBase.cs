/*
 * Finds, opens and checks dimensioner serial ports, leaving the opening of a single port to a
 * subclass. Auto-discovery lists system port names, drops excluded ones and opens the rest in
 * parallel. It succeeds only when exactly one port opens and passes the status check; every other
 * outcome throws, closing any ports it opened first. Axis validation requires X, Y and Z to appear
 * exactly once each.
 */
using Microsoft.Extensions.Logging;
using Evrelin.Scale.Enums;
using Evrelin.Scale.External.Dimensioner.Core.Contracts;
using Evrelin.Scale.External.Dimensioner.Core.Enums;
using Evrelin.Scale.External.Dimensioner.Core.Exceptions;
using Evrelin.Scale.External.Dimensioner.Core.Extensions;
using System.IO.Ports;

namespace Evrelin.Scale.External.Dimensioner.Core.Implementations;

public abstract class DimensionerSerialPortProviderBase : IDimensionerSerialPortProvider
{
    protected readonly ILogger logger;
    private readonly ISerialDeviceEnumerationService serialDeviceEnumerationService;

    /// <summary>
    /// Subclasses open and identify the port here; every caller treats a null return as no
    /// dimensioner at that name, and this class catches no exception thrown from it.
    /// </summary>
    protected abstract IDimensionerSerialPort TryOpenDimensionerPort(string portName, bool log);

    protected DimensionerSerialPortProviderBase(ISerialDeviceEnumerationService serialDeviceEnumerationService, ILogger logger)
    {
        this.serialDeviceEnumerationService = serialDeviceEnumerationService;
        this.logger = logger;
    }

    /// <summary>
    /// Checks all three axes but reports only the first failure in X, Y, Z order; for example, [X,
    /// X, null] returns the too-many-X error even though Y and Z are also missing.
    /// </summary>
    public Exception? ValidateAxes(IEnumerable<DimensionerAxis?> axes)
    {
        // axes is always specified!

        var xError = ValidateAxis(axes, DimensionerAxis.X);

        var yError = ValidateAxis(axes, DimensionerAxis.Y);

        var zError = ValidateAxis(axes, DimensionerAxis.Z);

        if (xError != null)
            return xError;

        if (yError != null)
            return yError;

        if (zError != null)
            return zError;

        return null;
    }

    /// <summary>
    /// Throws when no recognised device remains, so a successful call returns at least one device.
    /// </summary>
    public async Task<IEnumerable<Records.SerialDevice>> ListSupportedDevices(bool log = false)
    {
        // Get all devices
        var devices = (await serialDeviceEnumerationService.ListSerialDevicesAsync()).OnlySupportedDevices();

        // Blow up if no devices
        if (!devices.Any())
            throw new DimensionerNotDetectedException("No External dimensioners detected!");

        // Return what we found
        return devices;
    }

    public async Task<IDimensionerSerialPort> ConnectToDefaultDimensionerPortAsync(bool log = false)
    {
        return await DiscoverSingleDimensionerPortAsync(log);
    }

    /// <summary>
    /// Opens the named port synchronously and wraps it in a completed task; a null from the
    /// subclass becomes a not-detected exception.
    /// </summary>
    public Task<IDimensionerSerialPort> ConnectToDimensionerPortAsync(string portName, bool log = false)
    {
        if (log)
            logger.LogInformation("Trying to open dimensioner port {portName}...", portName);

        var port = TryOpenDimensionerPort(portName, log);

        if (port == null)
            throw new DimensionerNotDetectedException($"No dimensioner detected at port {portName}!");

        return Task.FromResult(port);
    }

    private async Task<IDimensionerSerialPort> DiscoverSingleDimensionerPortAsync(bool log)
    {
        var portNames = await ListPortNamesAsync();

        if (!portNames.Any())
            throw new DimensionerPortNotFoundException($"No dimensioner detected! No serial ports found.");

        var ports = DiscoverDimensionerPorts(portNames, log);

        if (!ports.Any())
            throw new DimensionerNotDetectedException($"No dimensioner detected! Found serial ports: [{string.Join(", ", portNames)}]");

        // With more than one dimensioner none can be chosen, so every opened port is closed before
        // throwing; close failures are collected but not rethrown.
        if (ports.Count() > 1)
        {
            TryCloseDimensionerPorts(ports);
            throw new MultipleDimensionerPortsFoundException($"Too many dimensioners detected! [{string.Join(", ", ports.Select(port => port.PortName))}]");
        }

        var port = ports.Single();

        var connectionError = DetermineDimensionerPortConnectionError(port);

        if (connectionError != null)
        {
            TryCloseDimensionerPort(port);
            throw connectionError;
        }

        return port;
    }

    private IEnumerable<IDimensionerSerialPort> DiscoverDimensionerPorts(IEnumerable<string> portNames, bool log)
    {
        // Ports are probed concurrently, so the result order need not follow portNames, and names
        // whose open returns null are dropped.
        var ports = portNames
            .AsParallel() // asParallel to make it faster ;)
            .Select(portName => TryOpenDimensionerPort(portName, log))
            .Where(port => port != null)
            .Select(port => port!);

        // Materialising matters: the caller enumerates the result with Any, Count and Single, and
        // a lazy query would reopen every port on each pass.
        return ports.ToList();
    }

    private IEnumerable<Exception> TryCloseDimensionerPorts(IEnumerable<IDimensionerSerialPort> ports)
    {
        var exceptions = ports
            .AsParallel()
            .Select(TryCloseDimensionerPort)
            .Where(exception => exception != null)
            .Select(exception => exception!);

        // ToList forces the lazy parallel query to run, so each port is disposed; a failing
        // Dispose becomes a returned exception and cannot stop the other ports from closing.
        return exceptions.ToList();
    }

    private Exception? TryCloseDimensionerPort(IDimensionerSerialPort port)
    {
        try
        {
            port.Dispose();
            return null;
        }
        catch (Exception exception)
        {
            return exception;
        }
    }

    private Exception? DetermineDimensionerPortConnectionError(IDimensionerSerialPort port)
    {
        var portName = port.PortName;
        var status = DetermineDimensionerPortConnectionStatus(port);

        // Only Ok yields no error; Unknown gets a generic exception, and any other value,
        // including null, gets a NotSupportedException.
        switch (status)
        {
            case PortConnectionStatus.Unknown:
                return new Exception($"Dimensioner detected but could not determine status! [{portName}]");

            case PortConnectionStatus.Ok:
                return null;

            default:
                return new NotSupportedException($"Dimensioner detected with unknown status {status}! [{portName}]");
        }
    }

    /// <summary>
    /// Always reports Ok, so the status check during discovery never fails.
    /// </summary>
    private PortConnectionStatus? DetermineDimensionerPortConnectionStatus(IDimensionerSerialPort port)
    {
        // Assume port is OK if we could open it
        return PortConnectionStatus.Ok;
    }

    /// <summary>
    /// Returns a snapshot of the system port names with excluded ones removed, for example
    /// /dev/ttyS0 or /dev/ttyAMA0, as an already completed task.
    /// </summary>
    private Task<IEnumerable<string>> ListPortNamesAsync()
    {
        // Filter out any problematic serial ports
        return Task.FromResult(SerialPort.GetPortNames()
            .Where(portName => !portName.StartsWith("/dev/ttyS")) // Serial ports
            .Where(portName => !portName.StartsWith("/dev/ttyAMA")) // Raspberry serial ports?
            .Where(portName => !portName.Contains("Bluetooth") && !portName.Contains("URT")) // Microsoft bloatware
            .ToList()
            .AsEnumerable());
    }

    /// <summary>
    /// Null entries never equal the axis, so they count toward no axis; in the message they join as
    /// empty text, so [X, null, Z] shows as "X, , Z".
    /// </summary>
    private Exception? ValidateAxis(IEnumerable<DimensionerAxis?> axes, DimensionerAxis axis)
    {
        var axisCount = axes.Count(a => a == axis);

        var axesDescription = string.Join(", ", axes);

        if (axisCount > 1)
            return new Exception($"Too many {axis} axis detected. Found axes: {axesDescription}");

        if (axisCount < 1)
            return new Exception($"No {axis} axis detected. Found axes: {axesDescription}");

        return null;
    }
}
