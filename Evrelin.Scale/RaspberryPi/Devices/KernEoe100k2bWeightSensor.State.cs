using Evrelin.Scale.Collections;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.RaspberryPi.Enums;
using Evrelin.Scale.RaspberryPi.Pins;

namespace Evrelin.Scale.RaspberryPi.Devices
{
    public sealed partial class KernEoe100k2bWeightSensor
    {
        /// <summary>
        /// Half of the 24-bit range: with a raw base weight above it, heavy loads wrap around to readings below it.
        /// </summary>
        private const int OverflowThreshold = 0x800000;

        /// <summary>
        /// The 24-bit range, added back to a reading that wrapped around.
        /// </summary>
        private const int OverflowCompensation = 0x1000000;

        private readonly SemaphoreSlim semaphore;
        private readonly ClockPin clockPin;
        private readonly DataPin dataPin;
        private readonly Gain gain;
        private readonly double rawToGramsCoefficient;
        private readonly int? rawBaseWeight;
        private readonly bool rawReadingsMayOverflow;
        private readonly double outlierReadingsMiddlePercentage;
        private readonly int movingAverageStepsBack;
        private readonly bool removeGramPrecision;
        private readonly RollingValueBuffer<double> rollingBuffer;
        private readonly RollingBuffer<Weight> weightRollingBuffer;

        private Weight? tare;
        private volatile bool settingTare;
        private CancellationTokenSource? backgroundLoopCancellationTokenSource;
        private bool disposed;
    }
}
