/*
 * Combines three single-axis dimensioner streams into full X/Y/Z readings and watches over the
 * connection. Start runs the auto-detecting triplet manager and a watchdog loop on background
 * tasks, both tied to a fresh cancellation source. Each axis callback subtracts the calibration
 * offset, stores the result in that axis's Timely holder and records its time. A Dimensions value
 * is emitted once all three holders yield values. The watchdog calls Stop, then Start 5 seconds
 * later, when any axis has been silent for more than 30 seconds.
 */
using Evrelin.Scale.Contracts;
using Evrelin.Scale.Core.Extensions;
using Evrelin.Scale.Core.Factories;
using Evrelin.Scale.Core.Models;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.External.Dimensioner.Core.Contracts;
using Evrelin.Scale.External.Dimensioner.Core.Factories;
using Evrelin.Scale.External.Dimensioner.Core.Records;
using Dimensions = Evrelin.Scale.Core.Records.Dimensions;

namespace Evrelin.Scale.External.Dimensioner.Core.Devices
{
    public abstract class TripletDimensionerAdapterBase : IDimensioner
    {
        private readonly ITripletDimensionerManager tripletDimensionerManager;
        private readonly Distance readingOffset;
        private readonly Dimensions calibrationOffset;
        /// <summary>
        /// Latest corrected reading for each axis, each built with readingAgeThreshold. A full
        /// reading needs all three holders to return a value.
        /// </summary>
        private readonly Timely<Distance> lastX;
        private readonly Timely<Distance> lastY;
        private readonly Timely<Distance> lastZ;
        /// <summary>
        /// readingAgeThreshold goes to the holders. restartTimespan is the pause before a restart
        /// or before Interrupted is raised. readingTimeoutInterval is the per-axis silence that
        /// triggers the watchdog.
        /// </summary>
        private readonly TimeSpan readingAgeThreshold = TimeSpan.FromSeconds(3);
        private readonly TimeSpan restartTimespan = TimeSpan.FromSeconds(5);
        private readonly TimeSpan readingTimeoutInterval = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Time of the last accepted reading per axis, for the watchdog. After ClearDistances these
        /// are null, so the subtraction is null, the comparison is false and that axis never counts
        /// as timed out.
        /// </summary>
        private DateTime? lastXTime;
        private DateTime? lastYTime;
        private DateTime? lastZTime;

        /// <summary>
        /// Replaced on every Start. Background tasks copy the instance they begin with, so a later
        /// replacement does not change which token they watch.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        private bool disposed;

        public event EventHandler? Started;
        public event EventHandler? Stopped;
        public event EventHandler<Exception>? Interrupted;

        public event EventHandler<Dimensions>? ReadingReceived;
        public event EventHandler<DimensionerAxis>? AxisReadingReceived;
        public event EventHandler<Exception>? ReadingLost;
        public event EventHandler<DimensionerStatus>? StatusReceived;
        public event EventHandler<string>? ErrorReceived;

        protected TripletDimensionerAdapterBase(ITripletDimensionerManager tripletDimensionerManager, Distance readingOffset, Dimensions calibrationOffset)
        {
            this.tripletDimensionerManager = tripletDimensionerManager;
            this.readingOffset = readingOffset;
            this.calibrationOffset = calibrationOffset;

            cancellationTokenSource = new CancellationTokenSource();

            lastX = new Timely<Distance>(readingAgeThreshold);
            lastY = new Timely<Distance>(readingAgeThreshold);
            lastZ = new Timely<Distance>(readingAgeThreshold);
        }

        public void Start()
        {
            Started?.Invoke(this, EventArgs.Empty);

            var freshCancellationTokenSource = cancellationTokenSource = new CancellationTokenSource();

            Task.Run(HandleAutoDetectedPortsAsync);

            // Watchdog timestamps begin at start time, so each axis has 30 seconds to deliver its
            // first reading.
            lastXTime = DateTime.UtcNow;
            lastYTime = DateTime.UtcNow;
            lastZTime = DateTime.UtcNow;

            Task.Run(() => RestartOnErrorAsync(freshCancellationTokenSource.Token), freshCancellationTokenSource.Token);
        }

        public void Stop()
        {
            ClearDistances();

            Stopped?.Invoke(this, EventArgs.Empty);

            var cancellationTokenSource = this.cancellationTokenSource;

            // The check skips a second Cancel when Stop runs again, for example from Dispose after
            // an earlier Stop.
            if (!cancellationTokenSource.IsCancellationRequested)
            {
                cancellationTokenSource.Cancel();
            }
        }

        public Dimensions? UseLastReading()
        {
            return TryConstructDimensionsReading();
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag makes repeated calls return early. Only the disposing path stops the run and
        /// disposes the current source.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                Stop();

                cancellationTokenSource.Dispose();
            }

            disposed = true;
        }

        /// <summary>
        /// Overridable hook for port errors. The base forwards only the message and ignores the
        /// port's cancellation source.
        /// </summary>
        protected virtual void DimensionerErrorReceived(Exception exception, CancellationTokenSource portCancellationTokenSource)
        {
            ErrorReceived?.Invoke(this, exception.Message);
        }

        /// <summary>
        /// Runs one manager session. Whether it returns or throws, the method waits restartTimespan
        /// and clears readings. It then raises Interrupted with the thrown exception, or null if
        /// none was thrown, but only when its source was not cancelled, so a deliberate Stop causes
        /// no interruption.
        /// </summary>
        private async Task HandleAutoDetectedPortsAsync()
        {
            Exception? exception = default;

            var events = DimensionerReadingEventsFactory.Create(DimensionerReadingReceived, DimensionerErrorReceived, DimensionerReceivedMalformedReading);

            var cancellationTokenSource = this.cancellationTokenSource;

            try
            {
                await tripletDimensionerManager.UseAutoDetectedSerialDevicesAsync(events, readingOffset, true, cancellationTokenSource.Token);
            }
            catch (Exception thrown)
            {
                exception = thrown;
            }

            await Task.Delay(restartTimespan);

            ClearDistances();

            if (!cancellationTokenSource.IsCancellationRequested)
            {
                Interrupted?.Invoke(this, exception);
            }
        }

        private void DimensionerReadingReceived(DimensionerAxis? axis, Distance reading)
        {
            if (axis is null)
            {
                return;
            }

            var offset = axis switch
            {
                DimensionerAxis.X => calibrationOffset.X,
                DimensionerAxis.Y => calibrationOffset.Y,
                DimensionerAxis.Z => calibrationOffset.Z,
            };

            // The calibration offset is converted from its own unit into the reading's unit before
            // it is subtracted. For example, an X offset of 2 against an X reading of 50 in the
            // same unit stores 48.
            var conversionOffset = DistanceFactory.In(offset, calibrationOffset.Unit).In(reading.Unit);

            var offsetReading = reading - conversionOffset;

            AcceptAxisReading(axis.Value, offsetReading);

            // AxisReadingReceived fires for every axis reading, but ReadingReceived fires only
            // once all three holders yield a value.
            AxisReadingReceived?.Invoke(this, axis.Value);

            var newReading = TryConstructDimensionsReading();

            if (newReading is not null)
            {
                ReadingReceived?.Invoke(this, newReading);
            }
        }

        private void DimensionerReceivedMalformedReading(DimensionerAxis? axis, string reading)
        {
            // A null axis is reported as the enum's default value, and the raw reading text is
            // left out of the message.
            ErrorReceived?.Invoke(this, $"Received malformed reading from '{axis ?? default}' axis");
        }

        private void AcceptAxisReading(DimensionerAxis axis, Distance reading)
        {
            DateTime? at = axis switch
            {
                DimensionerAxis.X => lastX.AcceptValue(reading),
                DimensionerAxis.Y => lastY.AcceptValue(reading),
                DimensionerAxis.Z => lastZ.AcceptValue(reading),
                _ => null,
            };

            // A null time from AcceptValue, or an axis other than X, Y or Z, leaves that axis's
            // watchdog timestamp unchanged.
            if (at is null)
            {
                return;
            }

            switch (axis)
            {
                case DimensionerAxis.X: lastXTime = at.Value; break;
                case DimensionerAxis.Y: lastYTime = at.Value; break;
                case DimensionerAxis.Z: lastZTime = at.Value; break;
            }
        }

        /// <summary>
        /// Returns null unless all three holders give a value. UseLastReading also relies on this.
        /// </summary>
        private Dimensions? TryConstructDimensionsReading()
        {
            var x = lastX.UseValue();
            var y = lastY.UseValue();
            var z = lastZ.UseValue();

            if (x is null || y is null || z is null)
            {
                return null;
            }

            return DimensionsFactory.From(x, y, z);
        }

        /// <summary>
        /// Called on Stop and after a manager session ends, so stored values from one run are not
        /// combined with readings from the next.
        /// </summary>
        private void ClearDistances()
        {
            lastX.ClearValue();
            lastY.ClearValue();
            lastZ.ClearValue();

            lastXTime = default;
            lastYTime = default;
            lastZTime = default;
        }

        private async Task RestartOnErrorAsync(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                // The empty branches serve only to reach the restart path when any axis timestamp
                // is older than 30 seconds. Otherwise the loop polls once per second.
                if ((DateTime.UtcNow - lastXTime) > readingTimeoutInterval)
                {

                }
                else if ((DateTime.UtcNow - lastYTime) > readingTimeoutInterval)
                {

                }
                else if ((DateTime.UtcNow - lastZTime) > readingTimeoutInterval)
                {

                }
                else
                {
                    await Task.Delay(TimeSpan.FromSeconds(1));
                    continue;
                }

                // Stop cancels this loop's token. Start launches a new watchdog, so this loop ends
                // with break.
                Stop();
                await Task.Delay(restartTimespan);
                Start();
                break;
            }
        }
    }
}
