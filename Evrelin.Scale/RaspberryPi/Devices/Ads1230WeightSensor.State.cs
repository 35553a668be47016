using Evrelin.Scale.Collections;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.RaspberryPi.Enums;
using Evrelin.Scale.RaspberryPi.Pins;

namespace Evrelin.Scale.RaspberryPi.Devices
{
    public sealed partial class Ads1230WeightSensor
    {
        /// <summary>
        /// Half of the 20-bit range: a raw base weight above it leaves little room before the readings wrap around.
        /// </summary>
        private const int OverflowThreshold = 0x80000;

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
