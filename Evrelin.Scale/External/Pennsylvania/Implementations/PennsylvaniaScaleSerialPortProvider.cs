/*
 * Finds scales among serial ports. Each name is opened, names that fail to open are dropped, and
 * all opened ports are probed concurrently with the software-version command for up to one second.
 * A port counts as a scale when it sends any reply that parses neither as a reading nor as an
 * error. Ports that fail the probe are disposed, and the rest are returned still open.
 */
using Evrelin.Scale.External.Pennsylvania.Contracts;
using Evrelin.Scale.External.Pennsylvania.Records;

namespace Evrelin.Scale.External.Pennsylvania.Implementations;

public class PennsylvaniaScaleSerialPortProvider : IPennsylvaniaScaleSerialPortProvider
{
    private static readonly TimeSpan PortTestTimeout = TimeSpan.FromSeconds(1);

    public async Task<IEnumerable<IPennsylvaniaScaleSerialPort>> ListSupportedDevicesAsync(IEnumerable<string> portNames, CancellationToken cancellationToken)
        => (await Task.WhenAll(portNames
            .Select(TryOpenPort)
            .Where(p => p != null)
            .Select(p => p!)
            .ToList()
            .Select(port => TestPortAsync(port, cancellationToken))))
            .Where(p => p != null)
            .Select(p => p!)
            .ToList();

    private IPennsylvaniaScaleSerialPort? TryOpenPort(string portName)
    {
        try
        {
            return new PennsylvaniaScaleSerialPort(portName);
        }
        catch (Exception)
        {
            return null;
        }
    }

    private async Task<IPennsylvaniaScaleSerialPort?> TestPortAsync(IPennsylvaniaScaleSerialPort port, CancellationToken cancellationToken)
    {
        bool result = false;

        using var cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);

        var events = new PennsylvaniaScaleReadingEvents(
            ReadingReceived: _ => { },
            ErrorReceived: _ => { },
            MalformedReadingReceived: response =>
            {
                // Setting the flag before cancelling lets the finally block keep the port. The
                // cancellation then ends ReadAsync's pending wait.
                result = true;
                cancellationTokenSource.Cancel();
                cancellationTokenSource.Dispose();
            });

        cancellationTokenSource.CancelAfter(PortTestTimeout);

        try
        {
            await port.ReadAsync(Constants.Commands.SoftwareVersionNumber, events, cancellationTokenSource.Token);
        }
        finally
        {
            if (!result)
                port.Dispose();
        }

        return result ? port : null;
    }
}
