using EnumFastToStringGenerated;
using Evrelin.Scale.Enums.Attributes;

namespace Evrelin.Scale.Enums
{
    [EnumGenerator]
    public enum ScaleStatus
    {
        [DeviceStatus(StatusKind.None, "Inactive")]
        NotRunning,

        [DeviceStatus(StatusKind.Progress, "Initializing...")]
        Initializing,

        [DeviceStatus(StatusKind.Progress, "Initialized")]
        Initialized,

        [DeviceStatus(StatusKind.Progress, "Taring...")]
        CalculatingTare,

        [DeviceStatus(StatusKind.Success, "Tared")]
        CalculatedTare,

        [DeviceStatus(StatusKind.Success, "Connected")]
        SuccessfulReading,

        [DeviceStatus(StatusKind.Failure, "Wait...")]
        ErrorReading,

        [DeviceStatus(StatusKind.Progress, "Starting...")]
        BackgroundReadingStarted,

        [DeviceStatus(StatusKind.None, "Inactive")]
        BackgroundReadingStopped,

        [DeviceStatus(StatusKind.Failure, "Interrupted")]
        BackgroundReadingInterrupted,

        [DeviceStatus(StatusKind.Failure, "Too many USB scales detected")]
        MoreThanOneExternalScaleFound,

        [DeviceStatus(StatusKind.Failure, "No USB scale detected")]
        NoExternalScaleFound,

        [DeviceStatus(StatusKind.Failure, "USB scale load is over capacity")]
        ExternalScaleOverCapacity,

        [DeviceStatus(StatusKind.Failure, "USB scale load is under capacity")]
        ExternalScaleUnderCapacity,

        [DeviceStatus(StatusKind.Failure, "USB scale needs calibration")]
        ExternalScaleNeedsCalibration,

        [DeviceStatus(StatusKind.Failure, "USB scale needs taring")]
        ExternalScaleNeedsTare,

        [DeviceStatus(StatusKind.Failure, "Scale connection lost")]
        StreamLost,

        [DeviceStatus(StatusKind.Failure, "Unknown weighing error")]
        UnknownWeighingError,

        [DeviceStatus(StatusKind.Failure, "Please calibrate the scale")]
        NeedsCalibration,

        [DeviceStatus(StatusKind.Failure, "Please tare the scale")]
        NeedsTare,

        [DeviceStatus(StatusKind.Failure, "Lost connection to more than one scale")]
        LostConnectionToMoreThanOneScale,

        [DeviceStatus(StatusKind.Failure, "No scale connected")]
        NoConnectedScale,

        [DeviceStatus(StatusKind.Failure, "Multiple scales connected")]
        MultipleScales,

        [DeviceStatus(StatusKind.Failure, "Scale disconnected")]
        Disconnected,

        [DeviceStatus(StatusKind.Failure, "Move the scale to a stable surface")]
        MoveToStableSurface,

        [DeviceStatus(StatusKind.Failure, "Test the scale with a known weight")]
        TestWithKnownWeight,

        [DeviceStatus(StatusKind.Progress, "Ignoring scale...")]
        IgnoringScale,

        [DeviceStatus(StatusKind.Progress, "Diagnostics...")]
        Diagnostics,

        [DeviceStatus(StatusKind.Success, "Scale ready")]
        ScaleReady
    }
}
