/*
 * Turns a USB HID scale into a background weight source that raises events. Start subscribes to
 * device-change notifications and runs one enumeration right away. Each change cancels the current
 * token, creates a new one and hands the device list to a throttle, which starts a thread-pool
 * task with whatever token is current when it fires. That task picks one device, builds a matching
 * reader and awaits its read loop until cancelled. Each reading is checked against its status and
 * a 450 kg limit before it enters a rolling buffer and is raised as an event; tare is stored apart
 * and subtracted only when UseLastReading is called.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using EnumFastToStringGenerated;
using Evrelin.Scale.Collections;
using Evrelin.Scale.Core.Extensions;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Core.Factories;
using Evrelin.Scale.Contracts;
using Evrelin.Scale.Enums;
using Evrelin.Scale.External.Contracts;
using Evrelin.Scale.External.Readers;
using Evrelin.Scale.External.Helpers;
using Evrelin.Scale.External.Core.Extensions;
using Evrelin.Scale.External.Core.Records;
using Evrelin.Scale.External.Core.Contracts;
using Evrelin.Scale.External.Core.Enums;
using Evrelin.Scale.External.LibUsb.Contracts;

namespace Evrelin.Scale.External.CrossPlatform.Devices
{
    public sealed class ExternalWeightSensor : IBackgroundWeightSensor, ITareable
    {
        public event EventHandler? Started;
        public event EventHandler? Stopped;
        public event EventHandler<Exception?>? Interrupted;
        public event EventHandler<Weight>? ReadingReceived;
        public event EventHandler<Exception?>? ReadingLost;
        public event EventHandler<ScaleStatus>? StatusReceived;
        public event EventHandler<string>? ErrorReceived;
        public event EventHandler<ComponentMeta>? MetaChanged;
        public event EventHandler? TareCalculating;
        public event EventHandler<Weight>? TareCalculated;

        /// <summary>
        /// Token for the current read loop; replaced on every device change and null while stopped,
        /// which is how Stop and the throttle callback tell whether the sensor is running.
        /// </summary>
        private CancellationTokenSource? backgroundLoopCancellationTokenSource;
        private bool disposed;
        /// <summary>
        /// Stored separately from the buffered readings, which hold untared values; it is
        /// subtracted only in UseLastReading.
        /// </summary>
        private Weight? tare;
        /// <summary>
        /// Raised by ChangeTare while it clears the buffer and swaps the tare, so
        /// ScaleReadingReceived drops readings that arrive in that window.
        /// </summary>
        private bool settingTare;
        private readonly IEnumerable<SupportedHidScale> supportedHidScales;
        /// <summary>
        /// Holds readings that already have rawBaseWeight subtracted but not the tare; cleared on
        /// Stop, on tare changes and whenever a reading is rejected.
        /// </summary>
        private readonly RollingBuffer<Weight> weightRollingBuffer;
        /// <summary>
        /// Collapses bursts of device-change notifications so that only throttled device lists
        /// start a read task.
        /// </summary>
        private readonly Throttle<IEnumerable<NamedUsbDevice>> throttler;
        private readonly IHidSharpHidEnumeratorService hidEnumeratorService;
        private readonly IHidStreamProvider hidStreamProvider;
        private readonly IHidScaleStreamInspector hidScaleStreamInspector;
        /// <summary>
        /// Fixed offset subtracted from every non-null reading before it is buffered or raised.
        /// </summary>
        private readonly Weight? rawBaseWeight;
        private readonly HardwareKeyDeviceVersion? deviceVersion;

        public ExternalWeightSensor(
            IHidSharpHidEnumeratorService hidEnumeratorService,
            IHidStreamProvider hidStreamProvider,
            IHidScaleStreamInspector hidScaleStreamInspector,
            IEnumerable<SupportedHidScale> supportedHidScales,
            TimeSpan usbEventsThrottlingTime,
            Weight? rawBaseWeight,
            HardwareKeyDeviceVersion? deviceVersion)
        {
            this.hidEnumeratorService = hidEnumeratorService;
            this.hidStreamProvider = hidStreamProvider;
            this.hidScaleStreamInspector = hidScaleStreamInspector;
            this.supportedHidScales = supportedHidScales;

            this.weightRollingBuffer = new(Constants.DefaultRollingBufferCapacity);

            // Once stopped there is no token, and nothing to read
            throttler = new(hidDevices => { if (backgroundLoopCancellationTokenSource?.Token is { } token) Task.Run(() => OnDevicesChangedAsync(hidDevices, token)); }, usbEventsThrottlingTime);

            this.rawBaseWeight = rawBaseWeight;
            this.deviceVersion = deviceVersion;
        }

        public ComponentMeta? Meta { get; private set; }
        /// <summary>
        /// True only when a device version was supplied and it is not a micro variant; when false,
        /// every tare-changing call returns zero and changes nothing.
        /// </summary>
        public bool DeviceSupportsTaring => deviceVersion is HardwareKeyDeviceVersion deviceVersionValue && !deviceVersionValue.IsMicro();
        public Weight? Tare => tare;

        /// <summary>
        /// Used as the Meta manufacturer when exactly one scale is found; the USB error value marks
        /// the too-many and none-found outcomes instead.
        /// </summary>
        private const string ManufacturerWhenOk = "USB Scale";
        private const string ManufacturerWhenUsbError = "USB Error";
        /// <summary>
        /// Limit on the absolute value of a reading converted to kilograms; a reading of 460 kg or
        /// of -460 kg is rejected rather than buffered.
        /// </summary>
        private readonly int maxWeightInKg = 450;

        public void Dispose()
        {
            // A second call returns at once, so the throttle and token source are disposed only
            // once.
            if (disposed)
            {
                return;
            }

            disposed = true;

            // Disposing the throttle first keeps a pending device list from starting another read
            // task while shutdown proceeds.
            throttler.Dispose();

            backgroundLoopCancellationTokenSource?.Cancel();
            backgroundLoopCancellationTokenSource?.Dispose();
            backgroundLoopCancellationTokenSource = null;

            // The token source is already null here, so this call only unsubscribes from device
            // changes and clears Meta; it cancels nothing and raises no Stopped event.
            Stop();
        }

        public double ReadRaw()
        {
            return 0;
        }

        public Weight ReadWeight(int iterations)
        {
            // Gives the tared last reading, or zero when the buffer is empty.
            return UseLastReading() ?? Weight.Zero;
        }

        public Weight? UseLastReading()
        {
            // Takes the newest buffered reading and subtracts the tare, with no tare counting as
            // zero; for example, a 5 kg reading with a 1.2 kg tare gives 3.8 kg.
            var lastReading = weightRollingBuffer.LastOrDefault();
            var tareToUse = tare ?? Weight.Zero;

            if (lastReading is null)
            {
                return null;
            }

            return lastReading - tareToUse;
        }

        public Weight CalculateTare()
        {
            return CalculateTare(iterations: 1);
        }

        public Weight CalculateTare(int iterations)
        {
            return ChangeTare(() =>
            {
                // Averages up to the first iterations readings the buffer enumerates, converted to
                // the unit of the first non-null one. For example, 2 kg and 1500 g give unit kg
                // and a mean of 1.75 kg. With an empty buffer the mean is 0 in the default value
                // of the unit type.
                var readings = weightRollingBuffer.AsEnumerable().Take(iterations).ToList();
                var unit = readings.Where(reading => reading != null).Select(reading => reading.Unit).FirstOrDefault();
                var localizedWeights = readings
                    .Where(reading => reading != null)
                    .Select(reading => reading.In(unit))
                    .ToList();
                var meanWeight = localizedWeights.Any() ? localizedWeights.Average(reading => reading.Value) : 0;
                return WeightFactory.In(meanWeight, unit);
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

        public void Start()
        {
            // Stopping first makes a repeated Start restart cleanly rather than subscribing twice
            // or leaving an old read loop running.
            Stop();

            this.backgroundLoopCancellationTokenSource = new();

            hidEnumeratorService.HidDevicesChanged += OnDevicesChanged;
            Started?.Invoke(this, EventArgs.Empty);

            // The initial listing goes through the same path as later change notifications, so a
            // scale that is already plugged in gets read without waiting for a USB event.
            if (hidEnumeratorService.TryListUsbDevices() is { IsSuccessful: true } listHidDevicesResult)
            {
                OnDevicesChanged(listHidDevicesResult.Data);
            }
        }

        public void Stop()
        {
            // Clearing the field before cancelling means the throttle callback sees no token and
            // starts no new read task after this point.
            var cancellationTokenSource = backgroundLoopCancellationTokenSource;
            backgroundLoopCancellationTokenSource = null;

            hidEnumeratorService.HidDevicesChanged -= OnDevicesChanged;

            NullifyMeta();

            // Stopped is raised and the buffer cleared only if the sensor was running, so calling
            // Stop on a stopped sensor has no visible effect beyond clearing Meta.
            if (cancellationTokenSource is not null)
            {
                cancellationTokenSource.Cancel();
                weightRollingBuffer.Clear();

                Stopped?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnDevicesChanged(IEnumerable<NamedUsbDevice> hidDevices)
        {
            // Cancelling ends the read loop on the previous device list before the throttle starts
            // one for the new list; the new token is the one the throttle callback later captures.
            backgroundLoopCancellationTokenSource?.Cancel();
            backgroundLoopCancellationTokenSource = new();

            throttler?.ThrottleAction(hidDevices);
        }

        private async Task OnDevicesChangedAsync(IEnumerable<NamedUsbDevice> foundHidDevices, CancellationToken cancellationToken)
        {
            // Any failure in detection or reading, including an unknown reader kind, is reported
            // through Interrupted instead of escaping the thread-pool task.
            try
            {
                await TryUseDetectedScaleAsync(foundHidDevices, cancellationToken);
            }
            catch (Exception exception)
            {
                Interrupted?.Invoke(this, exception);
                return;
            }
        }

        private async Task TryUseDetectedScaleAsync(IEnumerable<NamedUsbDevice> foundHidDevices, CancellationToken cancellationToken)
        {
            // Only supported HID scales pass
            IEnumerable<SupportedHidScale> supportedHidScalesVerified = supportedHidScales.ValidateNames(foundHidDevices);

            // Keeps the found devices whose USB id matches a verified supported entry; the second
            // list keeps any device that only looks like a scale, with a cleaned name.
            List<SupportedHidScale> foundSupportedScales = foundHidDevices
                .Select(descriptor => supportedHidScalesVerified.Find(descriptor.Device.UsbId))
                .Where(supported => supported is not null)
                .Select(supported => supported!)
                .ToList();

            // Only HID devices that looks like a scale pass
            List<NamedUsbDevice> foundPossibleSupportedScalesClean = foundHidDevices
                .Where(namedHidDevice => namedHidDevice.LooksLikeAScale())
                .Select(scale => scale.CleanName())
                .ToList();

            // Checks run in a fixed order: exactly one supported scale wins even if several
            // look-alikes are present, then exactly one look-alike, then many supported, then many
            // look-alikes, then none. For example, one supported scale plus two look-alikes reads
            // from the supported one.
            if (foundSupportedScales.Count() == 1)
            {
                SupportedHidScale scale = foundSupportedScales.Single();

                NotifyMetaChanged(ManufacturerWhenOk, scale.Name);

                await HandleFoundSupportedScaleAsync(scale, cancellationToken);
            }
            else if (foundPossibleSupportedScalesClean.Count() == 1)
            {
                NamedUsbDevice possibleSupportedScale = foundPossibleSupportedScalesClean.Single();

                NotifyMetaChanged(possibleSupportedScale.Device.Manufacturer ?? ManufacturerWhenOk, possibleSupportedScale.ProductName ?? "Unknown device");

                await HandleFoundPossibleSupportedScaleAsync(possibleSupportedScale, cancellationToken);
            }
            else if (foundSupportedScales.Count() > 1)
            {
                NotifyMetaChanged(ManufacturerWhenUsbError, "Too many scales");

                await HandleFoundMultipleSupportedScalesAsync(foundSupportedScales);
            }
            else if (foundPossibleSupportedScalesClean.Count() > 1)
            {
                NotifyMetaChanged(ManufacturerWhenUsbError, "Too many scales?");

                await HandleFoundMultiplePossibleSupportedScalesAsync(foundPossibleSupportedScalesClean);
            }
            else
            {
                NotifyMetaChanged(ManufacturerWhenUsbError, "No USB scale?");

                await HandleNoConnectedScaleFoundAsync();
            }
        }

        private void NotifyMetaChanged(string manufacturer, string model)
        {
            // Meta is set before the event is raised, so handlers reading Meta see the new value.
            var meta = new ComponentMeta(manufacturer, model);
            Meta = meta;
            MetaChanged?.Invoke(this, meta);
        }

        private void NullifyMeta()
        {
            // Raises no MetaChanged event; only Stop calls this.
            Meta = null;
        }

        private Task HandleFoundMultipleSupportedScalesAsync(IEnumerable<SupportedHidScale> foundSupportedScales)
        {
            // Both multiple-scale outcomes report the same status and clear the buffer with an
            // exception carrying that status text, so consumers cannot tell them apart.
            var status = ScaleStatus.LostConnectionToMoreThanOneScale;
            StatusReceived?.Invoke(this, status);

            var exception = new Exception(status.ToDisplayFast());
            ClearReadings(exception);

            return Task.CompletedTask;
        }

        private Task HandleFoundMultiplePossibleSupportedScalesAsync(IEnumerable<NamedUsbDevice> foundPossibleSupportedScalesClean)
        {
            var status = ScaleStatus.LostConnectionToMoreThanOneScale;
            StatusReceived?.Invoke(this, status);

            var exception = new Exception(status.ToDisplayFast());
            ClearReadings(exception);

            return Task.CompletedTask;
        }

        private Task HandleNoConnectedScaleFoundAsync()
        {
            var status = ScaleStatus.NoConnectedScale;
            StatusReceived?.Invoke(this, status);

            var exception = new Exception(status.ToDisplayFast());
            ClearReadings(exception);

            return Task.CompletedTask;
        }

        private async Task HandleFoundPossibleSupportedScaleAsync(NamedUsbDevice possibleScale, CancellationToken cancellationToken)
        {
            await ReadFromUnsupportedScaleAsync(possibleScale, cancellationToken);
        }

        private async Task HandleFoundSupportedScaleAsync(SupportedHidScale scale, CancellationToken cancellationToken)
        {
            await ReadFromSupportedScaleAsync(scale, cancellationToken);
        }

        private async Task ReadFromSupportedScaleAsync(SupportedHidScale scale, CancellationToken cancellationToken)
        {
            // Chooses the reader from the configured reader kind; an unknown kind throws here,
            // before any reader exists, and ends up in Interrupted.
            var reader = scale.Reader switch
            {
                SupportedScaleReader.Dymo => new DymoScaleReader(scale.UsbId, hidStreamProvider, hidScaleStreamInspector) as IHidScaleReader,
                SupportedScaleReader.MettlerToledo => new MettlerToledoScaleReader(scale.UsbId, hidStreamProvider, hidScaleStreamInspector) as IHidScaleReader,
                _ => throw new NotSupportedException($"Unknown supported scale reader value: {scale.Reader}"),
            };

            try
            {
                await ReadFromScaleAsync(reader, scale.Name, cancellationToken);
            }
            finally
            {
                // The reader is disposed however the read loop ends, including cancellation when
                // the device list changes or the sensor stops.
                reader?.Dispose();
            }
        }

        private async Task ReadFromUnsupportedScaleAsync(NamedUsbDevice scale, CancellationToken cancellationToken)
        {
            // Devices not on the supported list are read with the generic reader, keyed by the USB
            // id of the device found.
            var reader = new GenericScaleReader(scale.Device.UsbId, hidStreamProvider, hidScaleStreamInspector);

            try
            {
                await ReadFromScaleAsync(reader, scale.ProductName ?? "Unknown scale", cancellationToken);
            }
            finally
            {
                reader?.Dispose();
            }
        }

        private async Task ReadFromScaleAsync(IHidScaleReader reader, string scaleName, CancellationToken cancellationToken)
        {
            // A reader that fails to initialize reports a lost stream and returns without reading;
            // the caller still disposes it.
            if (!reader.Initialize().IsSuccessful)
            {
                StatusReceived?.Invoke(this, ScaleStatus.StreamLost);
                return;
            }

            // The handler is attached only for the life of ReadAsync and removed in finally, so a
            // cancelled reader stops feeding the buffer.
            reader.ReadingReceived += ScaleReadingReceived;

            try
            {
                await reader.ReadAsync(cancellationToken);
            }
            finally
            {
                reader.ReadingReceived -= ScaleReadingReceived;
            }
        }

        private void ScaleReadingReceived(Weight weight, HidScaleStatus status)
        {
            // Readings that arrive while a tare change is in progress are dropped entirely,
            // raising neither readings nor statuses.
            if (settingTare)
            {
                return;
            }

            var weightToUse = weight != null && rawBaseWeight != null ? weight - rawBaseWeight : weight;

            // Only the weighing statuses carry a weight; fault statuses and NoData yield none, so
            // they always reach the clearing branch below.
            Weight? eventWeightMaybe = status switch
            {
                HidScaleStatus.NoData => null,
                HidScaleStatus.NotReady => null,
                HidScaleStatus.OverWeight => weightToUse,
                HidScaleStatus.UnderMinimalWeight => weightToUse,
                HidScaleStatus.NegativeWeigh => weightToUse,
                HidScaleStatus.UnknownWeighingError => weightToUse,
                HidScaleStatus.OverCapacity => null,
                HidScaleStatus.CanNotZero => null,
                HidScaleStatus.CanNotTare => null,
                _ => null,
            };

            string errorMessage = status switch
            {
                HidScaleStatus.NoData => "Unknown status",
                HidScaleStatus.NotReady => "Found fault in the scale",
                HidScaleStatus.OverWeight => null,
                HidScaleStatus.UnderMinimalWeight => null,
                HidScaleStatus.NegativeWeigh => null,
                HidScaleStatus.UnknownWeighingError => null,
                HidScaleStatus.OverCapacity => "Over capacity",
                HidScaleStatus.CanNotZero => "Please calibrate the scale",
                HidScaleStatus.CanNotTare => "Please tare the scale",
                _ => $"Unknown status {status}",
            };

            // A missing weight counts as zero here, so only an actual reading can exceed the
            // limit.
            var maximumExceeded = Math.Abs(eventWeightMaybe?.InKilograms().Value ?? 0) > maxWeightInKg;

            // A weighing status maps to an error status only when the limit is exceeded. For
            // example, OverWeight with 12 kg gives no status and the reading is kept, while
            // OverWeight with 460 kg gives UnknownWeighingError and clears the buffer.
            ScaleStatus? eventScaleStatusMaybe = status switch
            {
                HidScaleStatus.NoData => null,
                HidScaleStatus.NotReady => ScaleStatus.StreamLost,
                HidScaleStatus.OverWeight when maximumExceeded => ScaleStatus.UnknownWeighingError,
                HidScaleStatus.UnderMinimalWeight when maximumExceeded => ScaleStatus.UnknownWeighingError,
                HidScaleStatus.NegativeWeigh when maximumExceeded => ScaleStatus.UnknownWeighingError,
                HidScaleStatus.UnknownWeighingError when maximumExceeded => ScaleStatus.UnknownWeighingError,
                HidScaleStatus.OverCapacity => ScaleStatus.UnknownWeighingError,
                HidScaleStatus.CanNotZero => ScaleStatus.NeedsCalibration,
                HidScaleStatus.CanNotTare => ScaleStatus.NeedsTare,
                _ => null,
            };

            if(eventWeightMaybe is not null && !maximumExceeded)
            {
                AddReading(eventWeightMaybe);
                ReadingReceived?.Invoke(this, eventWeightMaybe);
            }
            else
            {
                // NoData, and a weighing status with a null weight, have no mapped status, so the
                // exception text falls back to the generic message and no StatusReceived follows.
                var exception = new Exception(eventScaleStatusMaybe?.ToDisplayFast() ?? "Unknown scale status");
                ClearReadings(exception);
            }

            if (eventScaleStatusMaybe is ScaleStatus eventScaleStatus)
            {
                StatusReceived?.Invoke(this, eventScaleStatus);
            }
        }

        private void AddReading(Weight reading)
        {
            weightRollingBuffer.Add(reading);
        }

        /// <summary>
        /// ReadingLost is raised on every call, even when the buffer was already empty.
        /// </summary>
        private void ClearReadings(Exception? exception = null)
        {
            weightRollingBuffer.Clear();
            ReadingLost?.Invoke(this, exception);
        }

        Weight ChangeTare(Func<Weight> tareFactory)
        {
            // Unsupported devices get zero back with no events and no change to the stored tare.
            if (!DeviceSupportsTaring)
            {
                return Weight.Zero;
            }

            TareCalculating?.Invoke(this, EventArgs.Empty);

            // The factory runs before the buffer is cleared, so CalculateTare still sees the
            // current readings.
            var newTare = tareFactory();

            settingTare = true;
            // Until a new reading arrives after this, UseLastReading returns null and ReadWeight
            // returns zero.
            weightRollingBuffer.Clear();
            tare = newTare;
            settingTare = false;

            TareCalculated?.Invoke(this, newTare);
            return newTare;
        }
    }
}
