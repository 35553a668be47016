/*
 * Drives a load cell converter by bit-banging a clock pin and reading 24 data bits per sample. The
 * number of extra clock ticks is set by the Gain value, and samples are adjusted for wraparound
 * when the base weight is high. Each ReadRaw takes the semaphore, so the background thread and
 * direct callers never interleave clock pulses. Raw samples fill rollingBuffer, whose filtered
 * moving average, scaled to grams, has the tare subtracted. Published weights go into
 * weightRollingBuffer. The settingTare flag keeps weights computed across a tare change from being
 * published, and a tare must be set before any non-zero weight appears.
 */
using Evrelin.Scale.RaspberryPi.Pins;
using Evrelin.Scale.Collections;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Extensions;
using System;
using Evrelin.Scale.Contracts;
using System.Device.Gpio;
using System.Linq;
using System.Threading;
using static Evrelin.Scale.Constants;
using Evrelin.Scale.RaspberryPi.Enums;
using Evrelin.Scale.Core.Factories;

namespace Evrelin.Scale.RaspberryPi.Devices
{
    public sealed partial class KernEoe100k2bWeightSensor : IBackgroundWeightSensor
    {
        /// <summary>
        /// A Low data line is read as a finished conversion waiting to be clocked out.
        /// </summary>
        static private readonly PinValue HaveNewData = PinValue.Low;

        public event EventHandler? Started;
        public event EventHandler? Stopped;
        public event EventHandler<Exception>? Interrupted;
        public event EventHandler<Weight>? ReadingReceived;
        public event EventHandler<Exception>? ReadingLost;
        public event EventHandler<ScaleStatus>? StatusReceived;
        public event EventHandler<string>? ErrorReceived;
        public event EventHandler? TareCalculating;
        public event EventHandler<Weight>? TareCalculated;

        public KernEoe100k2bWeightSensor(GpioController controller, int clockPinNumber, int dataPinNumber, Gain gain, double rawToGramsCoefficient, int? rawBaseWeight, double outlierReadingsMiddlePercentage, int movingAverageStepsBack, bool removeGramPrecision)
        {
            // A zero coefficient would make every weight zero grams, so construction fails
            // instead.
            if (rawToGramsCoefficient == 0)
                throw new ArgumentException(nameof(rawToGramsCoefficient));

            this.semaphore = new SemaphoreSlim(1, 1);
            this.clockPin = new ClockPin(controller, clockPinNumber);
            this.dataPin = new DataPin(controller, dataPinNumber);

            this.gain = gain;
            this.rawToGramsCoefficient = rawToGramsCoefficient;
            this.rawBaseWeight = rawBaseWeight;
            // A null base weight makes this lifted comparison false, so no compensation is
            // applied.
            this.rawReadingsMayOverflow = rawBaseWeight > OverflowThreshold;
            this.outlierReadingsMiddlePercentage = outlierReadingsMiddlePercentage;
            this.movingAverageStepsBack = movingAverageStepsBack;
            this.removeGramPrecision = removeGramPrecision;
            // Raw samples go here; weightRollingBuffer keeps the published weights that
            // UseLastReading returns.
            this.rollingBuffer = new RollingValueBuffer<double>(Constants.DefaultRollingBufferCapacity);
            this.weightRollingBuffer = new RollingBuffer<Weight>(Constants.DefaultRollingBufferCapacity);
        }


        public bool DeviceSupportsTaring
            => true;
        public Weight? Tare
            => tare;



        /// <summary>
        /// Null when nothing has been published since the last Stop or tare change.
        /// </summary>
        public Weight UseLastReading()
            => weightRollingBuffer.LastOrDefault();

        /// <summary>
        /// Returns zero without touching the pins until a tare exists. Otherwise it adds iterations
        /// samples and averages the last iterations × movingAverageStepsBack of them. With 4 and 2,
        /// eight samples are averaged, half of them possibly from the previous call.
        /// </summary>
        public Weight ReadWeight(int iterations)
        {
            if (tare is null)
                return Weight.Zero;

            CollectEnoughReadings(iterations);
            var rawWeight = RawMovingAverage(iterations * movingAverageStepsBack, rawBaseWeight);

            // Reached when the window is empty or WithoutOutliers removed everything; falls back
            // to the last published weight.
            if (rawWeight is null)
                return UseLastReading() ?? Weight.Zero;

            var weight = WeightFactory.Grams(rawWeight.Value * rawToGramsCoefficient) - tare;

            if (removeGramPrecision == true)
            {
                // Truncates toward zero in 10 g steps, because % keeps the dividend's sign: 987.6
                // becomes 980 and -23 becomes -20.
                return WeightFactory.Grams(weight.Value - (weight.Value % 10));
            }
            else
            {
                return weight;
            }
        }

        /// <summary>
        /// Averages only the fresh samples. With coefficient 0.02 and a mean offset of 2500, the
        /// tare is 50 g.
        /// </summary>
        public Weight CalculateTare(int iterations)
            => ChangeTare(() =>
            {
                CollectEnoughReadings(iterations);
                var rawTare = RawMovingAverage(iterations, rawBaseWeight);
                // NOTE: raw reading == 0 ~ empty weight
                rawTare ??= 0;
                return WeightFactory.Grams(rawTare.Value * rawToGramsCoefficient);
            });

        public Weight ZeroOutTare()
            => ChangeTare(() => Weight.Zero);
       
        public Weight SetTare(Weight tare)
            => ChangeTare(() => tare);


        /// <summary>
        /// Stop runs first so an earlier loop is cancelled. The thread is foreground and keeps the
        /// process alive until cancelled.
        /// </summary>
        public void Start()
        {
            Stop();

            var cancellationTokenSource = new CancellationTokenSource();

            (new Thread(() => PerformBackgroundReading(cancellationTokenSource.Token))).Start();

            backgroundLoopCancellationTokenSource = cancellationTokenSource;
            Started?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Taking and nulling the field first makes repeat calls do nothing. The buffers are
        /// cleared so a restart averages only new samples.
        /// </summary>
        public void Stop()
        {
            var cancellationTokenSource = backgroundLoopCancellationTokenSource;
            backgroundLoopCancellationTokenSource = null;
            if (cancellationTokenSource is not null)
            {
                cancellationTokenSource.Cancel();
                cancellationTokenSource.Dispose();
                rollingBuffer.Clear();
                weightRollingBuffer.Clear();
                Stopped?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets a raw (unscaled) value from the load cell of the scale.
        /// </summary>
        public double ReadRaw()
        {
            // Serialises the bit-banged clock sequence between the background loop and direct
            // callers.
            semaphore.Wait();
            try
            {
                return ReadRawScaleData();
            }
            finally
            {
                semaphore.Release();
            }
        }

        public void Dispose()
        {
            // Guarded by the flag so a second call does nothing. Stop precedes disposing the
            // semaphore.
            if (!disposed)
            {
                disposed = true;
                Stop();
                semaphore.Dispose();
                ClosePins();
            }
        }

        /// <summary>
        /// While settingTare is set, no reading is attempted but the sleep still happens. The
        /// post-read check discards a weight computed across a tare change. Before cancellation,
        /// any exception raises Interrupted and ends the loop permanently.
        /// </summary>
        private void PerformBackgroundReading(CancellationToken token)
        {
            IWeightSensor weightSensor = this;

            while (!token.IsCancellationRequested)
            {
                if (!settingTare)
                {
                    try
                    {
                        // The parameterless ReadWeight is called through the IWeightSensor
                        // reference.
                        var weight = weightSensor.ReadWeight();
                        if (!settingTare)
                        {
                            weightRollingBuffer.Add(weight);
                            ReadingReceived?.Invoke(this, weight);
                        }
                    }
                    catch (InvalidOperationException ex) when (!token.IsCancellationRequested)
                    {
                        Interrupted?.Invoke(this, ex);
                        break;
                    }
                    catch (Exception ex) when (!token.IsCancellationRequested)
                    {
                        Interrupted?.Invoke(this, ex);
                        break;
                    }
                    catch (Exception) when (token.IsCancellationRequested)
                    {
                        break;
                    }
                }

                Thread.Sleep(WeightSensor.BackgroundInterval);
            }
        }

        /// <summary>
        /// With base 2000 and window values 2030 and 2050, the offsets 30 and 50 average to 40 when
        /// both pass WithoutOutliers. Null means none remained.
        /// </summary>
        private double? RawMovingAverage(int size, double? rawBaseWeight)
        {
            var readings = rollingBuffer
                .Window(size)
                .Select(value => rawBaseWeight is not null ? value - rawBaseWeight : value)
                .ToList()
                .WithoutOutliers(outlierReadingsMiddlePercentage)
                .ToList();

            return readings.Any() ? readings.Average() : default(double?);
        }

        /// <summary>
        /// Reads raw value from the load cell.
        /// This includes waiting for data to be ready, reading the 24 bits, and compensating a possible overflow.
        /// </summary>
        private int ReadRawScaleData()
        {

            WaitForNewData();

            int v = 0;

            // Ticks as many times as the Gain value: 25, 26 or 27. Only the first 24 ticks shift
            // in data bits, most significant first; the rest are clocked without reading.
            for (ushort j = 0; j < (ushort)gain; j++)
            {
                clockPin.TickTheClock();
                if (j < 24)
                {
                    v = v << 1;
                    if (dataPin.ReadIncomingBit())
                        v += 1;
                }
            }

            // v stays an unsigned 24-bit value here, never sign-extended. When the base weight
            // sits above OverflowThreshold, smaller values are treated as wrapped and raised by
            // OverflowCompensation.
            if (rawReadingsMayOverflow)
                if (v < OverflowThreshold)
                    v += OverflowCompensation;

            return v;
        }

        /// <summary>
        /// Each sample takes the lock on its own, so other callers' samples may interleave.
        /// </summary>
        private void CollectEnoughReadings(int iterations)
            => rollingBuffer.AddMany(Enumerable.Range(0, iterations).Select(_ => ReadRaw()).ToList());

        private void ClosePins()
        {
            clockPin.Close();
            dataPin.Close();
        }

        private void WaitForNewData()
        {
            // Busy-waits inside ReadRaw, holding the semaphore until the line reads Low.
            do { } while (!IsScaleReady());
        }

        private bool IsScaleReady()
            => dataPin.Read() == HaveNewData;

        /// <summary>
        /// The factory samples before settingTare is raised. The clears then discard samples and
        /// weights from before the change, and the one ReadRaw waits for any sample in progress
        /// before the tare is stored.
        /// </summary>
        private Weight ChangeTare(Func<Weight> tareFactory)
        {
            TareCalculating?.Invoke(this, EventArgs.Empty);
            var tare = tareFactory();
            settingTare = true;
            rollingBuffer.Clear();
            weightRollingBuffer.Clear();
            
            ReadRaw();
            this.tare = tare;
            settingTare = false;

            TareCalculated?.Invoke(this, tare);
            return tare;
        }
    }

}
