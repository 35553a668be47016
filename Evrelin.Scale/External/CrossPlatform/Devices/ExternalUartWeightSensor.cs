/*
 * Exposes a USB serial scale as a background weight sensor that finds the scale itself and streams
 * net weights into a rolling buffer. Start subscribes to USB device changes and probes at once;
 * each change cancels the running probe loop, swaps in a new cancellation source and, through the
 * throttle, starts a loop that scans serial ports now and then on each five-second tick. With
 * exactly one supported scale the loop reads net weight, and callbacks feed readings, errors and
 * status lines back as events; zero or several scales only set an error Meta and a status. Every
 * status change empties the buffer, so ReadWeight returns a reading only while the scale reports
 * cleanly.
 */
using System.IO.Ports;
using EnumFastToStringGenerated;
using Evrelin.Scale.Collections;
using Evrelin.Scale.Contracts;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.External.Pennsylvania.Exceptions;
using Evrelin.Scale.External.Helpers;
using Evrelin.Scale.External.Pennsylvania.Contracts;
using Evrelin.Scale.External.Pennsylvania.Enums;
using Evrelin.Scale.External.Pennsylvania.Records;
using Evrelin.Scale.External.Pennsylvania.SourceGenerator;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Options;

namespace Evrelin.Scale.External.CrossPlatform.Devices;

public sealed class ExternalUartWeightSensor : IBackgroundWeightSensor
{
    /// <summary>
    /// Shared by every probe loop: the timer is created once in the constructor and disposed only
    /// in Dispose.
    /// </summary>
    private static readonly TimeSpan PortTestsTimerPeriod = TimeSpan.FromSeconds(5);
    private readonly PeriodicTimer testPortsTimer;
    private readonly RollingBuffer<Weight> weightRollingBuffer;
    private readonly IUsbEnumeratorService usbEnumeratorService;
    private readonly IPennsylvaniaScaleSerialPortProvider pennsylvaniaScaleSerialPortProvider;
    private readonly UartScaleV2Options uartScaleV2Options;
    /// <summary>
    /// Coalesces bursts of USB change notifications; the payload is always string.Empty and
    /// OnDevicesChangedAsync ignores it.
    /// </summary>
    private readonly Throttle<string> throttler;

    private bool disposed;
    /// <summary>
    /// Non-null while running; Stop and Dispose set it to null, and each device change replaces it
    /// so the previous probe loop is cancelled.
    /// </summary>
    private CancellationTokenSource? backgroundLoopCancellationTokenSource;
    public bool DeviceSupportsTaring => false;
    public Weight? Tare => null;
    public ComponentMeta? Meta { get; private set; }
    public event EventHandler? Started;
    public event EventHandler? Stopped;
    public event EventHandler<Exception?>? Interrupted;
    public event EventHandler<Weight?>? ReadingReceived;
    public event EventHandler<Exception?>? ReadingLost;
    public event EventHandler<ScaleStatus>? StatusReceived;
    public event EventHandler<string?>? ErrorReceived;
    public event EventHandler? TareCalculating;
    public event EventHandler<Weight?>? TareCalculated;
    public event EventHandler<ComponentMeta?>? MetaChanged;

    private const string ManufacturerWhenOk = "UART USB Scale";
    private const string ManufacturerWhenUsbError = "UART USB Error";

    public ExternalUartWeightSensor(IUsbEnumeratorService usbEnumeratorService, IPennsylvaniaScaleSerialPortProvider pennsylvaniaScaleSerialPortProvider, TimeSpan usbEventsThrottlingTime, UartScaleV2Options? uartScaleV2Options = null)
    {
        // The throttle callback reads the cancellation source when it fires, not when the event
        // arrived, so the loop it starts is bound to the newest token.
        weightRollingBuffer = new RollingBuffer<Weight>(Constants.DefaultRollingBufferCapacity);
        // Once stopped there is no token, and nothing to probe
        throttler = new Throttle<string>(
            value => { if (backgroundLoopCancellationTokenSource?.Token is { } token) _ = Task.Run(() => OnDevicesChangedAsync(value, token)); },
            usbEventsThrottlingTime);
        this.usbEnumeratorService = usbEnumeratorService;
        this.pennsylvaniaScaleSerialPortProvider = pennsylvaniaScaleSerialPortProvider;
        this.uartScaleV2Options = uartScaleV2Options;
        testPortsTimer = new PeriodicTimer(PortTestsTimerPeriod);
    }

    /// <summary>
    /// Taring is unavailable, matching DeviceSupportsTaring; SetTare and ZeroOutTare throw the same
    /// way.
    /// </summary>
    public Weight CalculateTare(int iterations)
    {
        throw new NotSupportedException();
    }

    public void Dispose()
    {
        if (!disposed)
        {
            disposed = true;
            throttler.Dispose();
            testPortsTimer.Dispose();
            backgroundLoopCancellationTokenSource?.Cancel();
            backgroundLoopCancellationTokenSource?.Dispose();
            backgroundLoopCancellationTokenSource = null;
            // The source is already null here, so Stop only unsubscribes and clears Meta; it does
            // not raise Stopped or clear the buffer.
            Stop();
        }
    }

    public double ReadRaw()
    {
        // No raw value is kept; callers always get 0.
        return default;
    }

    public Weight ReadWeight(int iterations)
    {
        // iterations is ignored; the result is the newest buffered reading, or Weight.Zero when
        // the buffer is empty, for example right after a status change cleared it.
        return UseLastReading() ?? Weight.Zero;
    }

    public Weight SetTare(Weight tare)
    {
        throw new NotSupportedException();
    }

    public void Start()
    {
        // Calling Stop first makes Start safe to repeat: the old loop is cancelled and the handler
        // is not subscribed twice.
        Stop();
        backgroundLoopCancellationTokenSource = new CancellationTokenSource();
        usbEnumeratorService.UsbDevicesChanged += OnDevicesChanged;
        Started?.Invoke(this, EventArgs.Empty);
        // Probes immediately instead of waiting for a USB event; OnDevicesChanged replaces the
        // source created just above.
        OnDevicesChanged(this, EventArgs.Empty);
    }

    public void Stop()
    {
        // Detaching the source before cancelling means a throttle callback firing now finds no
        // token and starts no loop; Stopped is raised only when a source existed, so stopping an
        // idle sensor is silent.
        CancellationTokenSource? cts = backgroundLoopCancellationTokenSource;
        backgroundLoopCancellationTokenSource = null;
        usbEnumeratorService.UsbDevicesChanged -= OnDevicesChanged;
        // Meta is cleared without raising MetaChanged.
        NullifyMeta();
        if (cts != null)
        {
            cts.Cancel();
            weightRollingBuffer.Clear();
            Stopped?.Invoke(this, EventArgs.Empty);
        }
    }

    public Weight? UseLastReading()
    {
        return weightRollingBuffer.LastOrDefault();
    }

    public Weight ZeroOutTare()
    {
        throw new NotSupportedException();
    }

    private void NullifyMeta()
    {
        Meta = null;
    }

    private void OnDevicesChanged(object? sender, EventArgs e)
    {
        // Cancelling ends the running loop's timer wait and scale read; the fresh source gives the
        // next throttled loop its token.
        backgroundLoopCancellationTokenSource?.Cancel();
        backgroundLoopCancellationTokenSource = new CancellationTokenSource();
        throttler?.ThrottleAction(string.Empty);
    }

    private async Task OnDevicesChangedAsync(string e, CancellationToken cancellationToken)
    {
        // Cancellation is the normal way a loop ends and is swallowed; any other failure ends the
        // loop and is reported through Interrupted, and probing resumes only on the next device
        // change or Start.
        try
        {
            await RunTimerAsync(cancellationToken);
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception ex)
        {
            Interrupted?.Invoke(this, ex);
        }
    }

    private async Task RunTimerAsync(CancellationToken cancellationToken)
    {
        await TryUseDetectedScaleAsync(cancellationToken);
        // WaitForNextTickAsync throws OperationCanceledException on cancellation, and returns
        // false once Dispose has disposed the timer, which also ends the loop.
        while (!cancellationToken.IsCancellationRequested && await testPortsTimer.WaitForNextTickAsync(cancellationToken))
        {
            await TryUseDetectedScaleAsync(cancellationToken);
        }
    }

    private async Task TryUseDetectedScaleAsync(CancellationToken cancellationToken)
    {
        IEnumerable<string> portNames = SerialPort.GetPortNames();
        // Every serial port name goes to the provider, which decides which ports are supported
        // scales.
        IEnumerable<IPennsylvaniaScaleSerialPort> foundScales = await pennsylvaniaScaleSerialPortProvider.ListSupportedDevicesAsync(portNames, cancellationToken);
        // Configured Meta values override the defaults field by field: options with Model set but
        // no Manufacturer give Meta of (UART USB Scale, that model).
        if (foundScales.Count() == 1)
        {
            IPennsylvaniaScaleSerialPort scale = foundScales.First();
            NotifyMetaChanged(uartScaleV2Options?.Meta?.Manufacturer ?? ManufacturerWhenOk, uartScaleV2Options?.Meta?.Model ?? "Unknown device");
            // Reading continues inside this await; the loop reaches its next timer wait only after
            // ReadAsync returns.
            await HandleFoundSupportedScaleAsync(scale, cancellationToken);
            return;
        }
        if (foundScales.Count() > 1)
        {
            NotifyMetaChanged(ManufacturerWhenUsbError, "Too many scales?");
            await HandleFoundMultipleSupportedScalesAsync();
            return;
        }
        NotifyMetaChanged(ManufacturerWhenUsbError, "No USB scale?");
        await HandleNoConnectedScaleFoundAsync();
    }

    private void NotifyMetaChanged(string manufacturer, string model)
    {
        ComponentMeta meta = new(manufacturer, model);
        Meta = meta;
        MetaChanged?.Invoke(this, meta);
    }

    private async Task HandleFoundSupportedScaleAsync(IPennsylvaniaScaleSerialPort scale, CancellationToken cancellationToken)
    {
        // The three callbacks route parsed weights, scale errors and unparsed lines into this
        // sensor's events.
        PennsylvaniaScaleReadingEvents evts = new(ScaleReadingReceived, ScaleErrorReceived, ScaleMalformedReadingReceived);
        await scale.ReadAsync(Pennsylvania.Constants.Commands.SendNetWeight, evts, cancellationToken);
    }

    private void ScaleReadingReceived(Weight weight)
    {
        // Buffered before the event so a handler calling ReadWeight already sees this weight.
        AddReading(weight);
        ReadingReceived?.Invoke(this, weight);
    }

    private void ScaleErrorReceived(Exception ex)
    {
        if (ex is PennsylvaniaErrorException e)
        {
            // Only two codes map to a status, e.g. CorruptPacket becomes MoveToStableSurface,
            // which also empties the readings; other codes go out as text through ErrorReceived
            // and leave the buffer intact.
            ScaleStatus? scaleStatusToSet = (PennsylvaniaScaleErrors)e.ErrorCode switch
            {
                PennsylvaniaScaleErrors.CorruptPacket => ScaleStatus.MoveToStableSurface,
                PennsylvaniaScaleErrors.NotLinear => ScaleStatus.TestWithKnownWeight,
                _ => null
            };

            if (scaleStatusToSet is ScaleStatus scaleStatus)
                SetScaleStatus(scaleStatus);
            else
                ErrorReceived?.Invoke(this, $"Unrecognised Pennsylvania scale error: {e.ErrorCode} {e.Message}");
        }
        else
            ErrorReceived?.Invoke(this, $"Unexpected error encountered while reading from Pennsylvania scale: {ex.Message}");
    }

    private void ScaleMalformedReadingReceived(string data)
    {
        // The version match is used only in the last branch: lines matching it that are not one of
        // the three known responses produce no event at all.
        System.Text.RegularExpressions.Match match = PennsylvaniaReadingSourceGenerator.MatchPennsylvaniaVersion().Match(data);
        if (data == Pennsylvania.Constants.Responses.BootSequence)
        {
            // Like every status, IgnoringScale clears the buffer.
            SetScaleStatus(ScaleStatus.IgnoringScale);
        }
        else if (data == Pennsylvania.Constants.Responses.Diagnostic)
        {
            SetScaleStatus(ScaleStatus.Diagnostics);
        }
        else if (data == Pennsylvania.Constants.Responses.ReadyForCommand)
        {
            SetScaleStatus(ScaleStatus.ScaleReady);
        }
        else if (!match.Success)
        { // Only consume ones which are not for debugging/diagnostics
            ErrorReceived?.Invoke(this, $"Unexpected response received from Pennsylvania scale: {data}");
        }
    }

    private Task HandleFoundMultipleSupportedScalesAsync()
    {
        SetScaleStatus(ScaleStatus.MultipleScales);
        return Task.CompletedTask;
    }

    private Task HandleNoConnectedScaleFoundAsync()
    {
        // Reached on each probe that finds no scale, so a missing scale raises StatusReceived and
        // ReadingLost again on every five-second tick.
        SetScaleStatus(ScaleStatus.Disconnected);
        return Task.CompletedTask;
    }

    private void SetScaleStatus(ScaleStatus scaleStatus)
    {
        StatusReceived?.Invoke(this, scaleStatus);
        // Every status, ScaleReady included, raises StatusReceived first, then empties the buffer
        // and raises ReadingLost with an exception whose message is the status display text.
        ClearReadings(new Exception(scaleStatus.ToDisplayFast()));
    }

    private void AddReading(Weight reading)
    {
        weightRollingBuffer.Add(reading);
    }

    private void ClearReadings(Exception? exception = null)
    {
        // Cleared before ReadingLost fires so handlers already see an empty buffer.
        weightRollingBuffer.Clear();
        ReadingLost?.Invoke(this, exception);
    }
}
