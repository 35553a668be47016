/*
 * Package detector states, each tagged with a StatusKind and short display text.
 */
using Evrelin.Scale.Enums.Attributes;

namespace Evrelin.Scale.Enums
{
    public enum PackageDetectorStatus
    {
        [DeviceStatus(StatusKind.None, "Inactive")]
        NotRunning,

        [DeviceStatus(StatusKind.Progress, "Initializing...")]
        Initializing,

        [DeviceStatus(StatusKind.Progress, "Initialized")]
        Initialized,

        [DeviceStatus(StatusKind.Progress, "Starting...")]
        BackgroundReadingStarted,

        /// <summary>
        /// Only SuccessfulReadingPackageDetected carries Success. A reading that finds nothing
        /// stays at Progress with "Waiting...", the same kind as the start-up states.
        /// </summary>
        [DeviceStatus(StatusKind.Progress, "Waiting...")]
        SuccessfulReadingNothingDetected,

        [DeviceStatus(StatusKind.Success, "Detected")]
        SuccessfulReadingPackageDetected,

        [DeviceStatus(StatusKind.Failure, "Wait...")]
        ErrorReading,

        [DeviceStatus(StatusKind.None, "Inactive")]
        BackgroundReadingStopped,

        [DeviceStatus(StatusKind.Failure, "Interrupted")]
        BackgroundReadingInterrupted
    }
}
