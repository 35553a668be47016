/*
 * Dimensioner states, each tagged with a StatusKind and the short text to show for it.
 */
using Evrelin.Scale.Enums.Attributes;

namespace Evrelin.Scale.Enums
{

    public enum DimensionerStatus
    {
        [DeviceStatus(StatusKind.None, "Inactive")]
        NotRunning,

        [DeviceStatus(StatusKind.Progress, "Initializing...")]
        Initializing,

        [DeviceStatus(StatusKind.Progress, "Initialized")]
        Initialized,

        /// <summary>
        /// The attribute text does not always echo the member name: BackgroundReadingStarted shows
        /// "Starting...", SuccessfulReading shows "Connecting...", and NotRunning and
        /// BackgroundReadingStopped both show "Inactive", so the text alone cannot tell those two
        /// apart.
        /// </summary>
        [DeviceStatus(StatusKind.Success, "Starting...")]
        BackgroundReadingStarted,

        [DeviceStatus(StatusKind.Success, "Connecting...")]
        SuccessfulReading,

        [DeviceStatus(StatusKind.Failure, "Wait...")]
        ErrorReading,

        [DeviceStatus(StatusKind.None, "Inactive")]
        BackgroundReadingStopped,

        [DeviceStatus(StatusKind.Failure, "Interrupted")]
        BackgroundReadingInterrupted
    }
}
