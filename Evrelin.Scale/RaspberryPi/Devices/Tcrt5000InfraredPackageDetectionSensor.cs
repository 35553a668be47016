using Evrelin.Scale.Collections;
using Evrelin.Scale.Contracts;
using Evrelin.Scale.Enums;
using Evrelin.Scale.RaspberryPi.Pins;
using System.Device.Gpio;

namespace Evrelin.Scale.RaspberryPi.Devices
{
    /// <summary>
    /// Represents an infrared-based package detection sensor, communicating with a CPU via GPIO pins.
    /// </summary>
    public sealed class Tcrt5000InfraredPackageDetectionSensor : IPackageDetectionSensor
    {
        #region Properties
        private readonly SemaphoreSlim semaphore;
        private readonly ControlPin controlPin;
        private readonly DataPin dataPin;
        private readonly RollingValueBuffer<bool> rollingBuffer;

        private CancellationTokenSource? backgroundLoopCancellationTokenSource;
        private bool disposed;
        #endregion

        #region Events
        public event EventHandler? Started;
        public event EventHandler? Stopped;
        public event EventHandler<Exception?>? Interrupted;
        public event EventHandler<bool?>? ReadingReceived;
        public event EventHandler<Exception?>? ReadingLost;
        public event EventHandler<PackageDetectorStatus>? StatusReceived;
        public event EventHandler<string?>? ErrorReceived;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Tcrt5000InfraredPackageDetectionSensor"/> class,
        /// using the specified GPIO controller pins for the package detection sensor.
        /// </summary>
        /// <param name="controller">
        /// GPIO controller handling pin communication with the hardware.
        /// </param>
        /// <param name="defaultOffValue">
        /// GPIO pins voltage to send when the sensor is deactivated.
        /// </param>
        /// <param name="dataPinNumber">
        /// GPIO pin used to read data from the sensor.
        /// </param>
        /// <param name="controlPinNumber">
        /// GPIO pin used to send the power control signal to the sensor.
        /// </param>
        /// <remarks>
        /// Select available GPIO pins carefully to avoid conflicts and assess electrical compatibility.
        /// </remarks>
        public Tcrt5000InfraredPackageDetectionSensor(GpioController controller, PinValue defaultOffValue, int dataPinNumber, int controlPinNumber)
        {
            semaphore = new SemaphoreSlim(1, 1);
            dataPin = new DataPin(controller, dataPinNumber);
            controlPin = new ControlPin(controller, controlPinNumber, defaultOffValue);
            rollingBuffer = new RollingValueBuffer<bool>(Constants.DefaultRollingBufferCapacity);
        }

        public bool? UseLastReading()
        {
            return rollingBuffer.LastOrDefault();
        }

        public void Start()
        {
            var cancellationTokenSource = new CancellationTokenSource();
            var backgroundThread = new Thread(() => PerformBackgroundReading(cancellationTokenSource.Token));
            backgroundThread.Start();
            backgroundLoopCancellationTokenSource = cancellationTokenSource;

            Started?.Invoke(this, EventArgs.Empty);
        }

        public void Stop()
        {
            using (var backgroundLoopCancellationTokenSource = this.backgroundLoopCancellationTokenSource)
            {
                this.backgroundLoopCancellationTokenSource = null;
                if (backgroundLoopCancellationTokenSource != null)
                {
                    backgroundLoopCancellationTokenSource.Cancel();
                    rollingBuffer.Clear();
                    Stopped?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public void StopImmediately()
        {
            try
            {
                controlPin.TurnOff(); //power down sensor
            }
            catch { }

            Stop();
        }

        public void Dispose()
        {
            if (!disposed)
            {
                disposed = true;

                StopImmediately();
                ClosePins();
                semaphore.Dispose();
            }
        }

        private void PerformBackgroundReading(CancellationToken token)
        {
            Thread.Sleep(Constants.PackageDetector.BackgroundInterval);  //delay loop start / idle loop 
            Thread.Sleep(Constants.PackageDetector.BackgroundInterval);  //delay loop start / idle loop 

            while (!token.IsCancellationRequested)
            {
                try
                {
                    controlPin.TurnOn();
                    Thread.Sleep(Constants.PackageDetector.WaitTimeAfterTurningOn);

                    var result = IsObjectDetected();
                    controlPin.TurnOff();

                    rollingBuffer.Add(result);
                    ReadingReceived?.Invoke(this, result);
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
                catch when (token.IsCancellationRequested)
                {
                    break;
                }

                Thread.Sleep(Constants.PackageDetector.BackgroundInterval);
            }

            try
            {
                controlPin.TurnOff(); //power down sensor
            }
            catch { }
        }

        private bool IsObjectDetected()
        {
            semaphore.Wait();
            try
            {
                return !dataPin.ReadIncomingBit();
            }
            catch (Exception ex)
            {
                ErrorReceived?.Invoke(this, ex.GetBaseException().Message);
                throw;
            }
            finally
            {
                semaphore.Release();
            }
        }

        private void ClosePins()
        {
            dataPin.Close();
            controlPin.Close();
        }
    }
}
