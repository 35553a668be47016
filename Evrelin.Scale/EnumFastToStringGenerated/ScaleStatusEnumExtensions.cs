/*
 * Maps each of the 29 ScaleStatus members to its identifier, to a display text and to yes/no
 * membership checks, using switch expressions and fixed arrays instead of reflection. ToStringFast
 * and GetNamesFast build names with nameof, so they follow a member rename. ToDisplayFast returns
 * hand-written text that is not tied to the identifier. GetValuesFast and GetNamesFast list the
 * members in the same order, so index i of one matches index i of the other. GetLengthFast returns
 * the literal 29, which has to be kept equal to the length of those arrays whenever a member is
 * added or removed. Each call to either array method allocates a new array, so a caller can change
 * its copy without affecting other callers.
 */
using System;
using EnumFastToStringGenerated;
using Evrelin.Scale.Enums;

namespace EnumFastToStringGenerated
{
    /// <summary>
    /// A value that is not a named member, such as (ScaleStatus)999 cast from an int, falls to the
    /// discard arm. ToStringFast and ToDisplayFast then throw ArgumentOutOfRangeException, while
    /// IsDefinedFast returns false. IsDefinedFast(string) is an exact, case-sensitive match, so
    /// "scaleready" gives false, and a null string also reaches the discard and gives false.
    /// Neither IsDefinedFast overload is an extension method, so both are called through the class
    /// name.
    /// </summary>
    public static class ScaleStatusEnumExtensions
    {
        /// <summary>
        /// A fast version of ToString() for ScaleStatus.
        /// </summary>
        /// <param name="states">The value of ScaleStatus.</param>
        /// <returns>The name of the enum value.</returns>
        public static string ToStringFast(this ScaleStatus states) => states switch
		{
			ScaleStatus.NotRunning => nameof(ScaleStatus.NotRunning),
			ScaleStatus.Initializing => nameof(ScaleStatus.Initializing),
			ScaleStatus.Initialized => nameof(ScaleStatus.Initialized),
			ScaleStatus.CalculatingTare => nameof(ScaleStatus.CalculatingTare),
			ScaleStatus.CalculatedTare => nameof(ScaleStatus.CalculatedTare),
			ScaleStatus.SuccessfulReading => nameof(ScaleStatus.SuccessfulReading),
			ScaleStatus.ErrorReading => nameof(ScaleStatus.ErrorReading),
			ScaleStatus.BackgroundReadingStarted => nameof(ScaleStatus.BackgroundReadingStarted),
			ScaleStatus.BackgroundReadingStopped => nameof(ScaleStatus.BackgroundReadingStopped),
			ScaleStatus.BackgroundReadingInterrupted => nameof(ScaleStatus.BackgroundReadingInterrupted),
			ScaleStatus.MoreThanOneExternalScaleFound => nameof(ScaleStatus.MoreThanOneExternalScaleFound),
			ScaleStatus.NoExternalScaleFound => nameof(ScaleStatus.NoExternalScaleFound),
			ScaleStatus.ExternalScaleOverCapacity => nameof(ScaleStatus.ExternalScaleOverCapacity),
			ScaleStatus.ExternalScaleUnderCapacity => nameof(ScaleStatus.ExternalScaleUnderCapacity),
			ScaleStatus.ExternalScaleNeedsCalibration => nameof(ScaleStatus.ExternalScaleNeedsCalibration),
			ScaleStatus.ExternalScaleNeedsTare => nameof(ScaleStatus.ExternalScaleNeedsTare),
			ScaleStatus.StreamLost => nameof(ScaleStatus.StreamLost),
			ScaleStatus.UnknownWeighingError => nameof(ScaleStatus.UnknownWeighingError),
			ScaleStatus.NeedsCalibration => nameof(ScaleStatus.NeedsCalibration),
			ScaleStatus.NeedsTare => nameof(ScaleStatus.NeedsTare),
			ScaleStatus.LostConnectionToMoreThanOneScale => nameof(ScaleStatus.LostConnectionToMoreThanOneScale),
			ScaleStatus.NoConnectedScale => nameof(ScaleStatus.NoConnectedScale),
			ScaleStatus.MultipleScales => nameof(ScaleStatus.MultipleScales),
			ScaleStatus.Disconnected => nameof(ScaleStatus.Disconnected),
			ScaleStatus.MoveToStableSurface => nameof(ScaleStatus.MoveToStableSurface),
			ScaleStatus.TestWithKnownWeight => nameof(ScaleStatus.TestWithKnownWeight),
			ScaleStatus.IgnoringScale => nameof(ScaleStatus.IgnoringScale),
			ScaleStatus.Diagnostics => nameof(ScaleStatus.Diagnostics),
			ScaleStatus.ScaleReady => nameof(ScaleStatus.ScaleReady),
			_ => throw new ArgumentOutOfRangeException(nameof(states), states, null)
		};

        /// <summary>
        /// A fast version of IsDefined()
        /// </summary>
        /// <param name="states">The value of ScaleStatus.</param>
        /// <returns>True if the value is named in this enum, otherwise false.</returns>
        public static bool IsDefinedFast(ScaleStatus states) => states switch
		{
			ScaleStatus.NotRunning => true,
			ScaleStatus.Initializing => true,
			ScaleStatus.Initialized => true,
			ScaleStatus.CalculatingTare => true,
			ScaleStatus.CalculatedTare => true,
			ScaleStatus.SuccessfulReading => true,
			ScaleStatus.ErrorReading => true,
			ScaleStatus.BackgroundReadingStarted => true,
			ScaleStatus.BackgroundReadingStopped => true,
			ScaleStatus.BackgroundReadingInterrupted => true,
			ScaleStatus.MoreThanOneExternalScaleFound => true,
			ScaleStatus.NoExternalScaleFound => true,
			ScaleStatus.ExternalScaleOverCapacity => true,
			ScaleStatus.ExternalScaleUnderCapacity => true,
			ScaleStatus.ExternalScaleNeedsCalibration => true,
			ScaleStatus.ExternalScaleNeedsTare => true,
			ScaleStatus.StreamLost => true,
			ScaleStatus.UnknownWeighingError => true,
			ScaleStatus.NeedsCalibration => true,
			ScaleStatus.NeedsTare => true,
			ScaleStatus.LostConnectionToMoreThanOneScale => true,
			ScaleStatus.NoConnectedScale => true,
			ScaleStatus.MultipleScales => true,
			ScaleStatus.Disconnected => true,
			ScaleStatus.MoveToStableSurface => true,
			ScaleStatus.TestWithKnownWeight => true,
			ScaleStatus.IgnoringScale => true,
			ScaleStatus.Diagnostics => true,
			ScaleStatus.ScaleReady => true,
			_ => false
		};

        /// <summary>
        /// A fast version of IsDefined()
        /// </summary>
        /// <param name="states">The name of the ScaleStatus.</param>
        /// <returns>True if the value is named in this enum, otherwise false.</returns>
        public static bool IsDefinedFast(string states) => states switch
		{
			"NotRunning" => true,
			"Initializing" => true,
			"Initialized" => true,
			"CalculatingTare" => true,
			"CalculatedTare" => true,
			"SuccessfulReading" => true,
			"ErrorReading" => true,
			"BackgroundReadingStarted" => true,
			"BackgroundReadingStopped" => true,
			"BackgroundReadingInterrupted" => true,
			"MoreThanOneExternalScaleFound" => true,
			"NoExternalScaleFound" => true,
			"ExternalScaleOverCapacity" => true,
			"ExternalScaleUnderCapacity" => true,
			"ExternalScaleNeedsCalibration" => true,
			"ExternalScaleNeedsTare" => true,
			"StreamLost" => true,
			"UnknownWeighingError" => true,
			"NeedsCalibration" => true,
			"NeedsTare" => true,
			"LostConnectionToMoreThanOneScale" => true,
			"NoConnectedScale" => true,
			"MultipleScales" => true,
			"Disconnected" => true,
			"MoveToStableSurface" => true,
			"TestWithKnownWeight" => true,
			"IgnoringScale" => true,
			"Diagnostics" => true,
			"ScaleReady" => true,
			_ => false
		};

        /// <summary>
        /// The first ten statuses, NotRunning through BackgroundReadingInterrupted, display their
        /// identifier unchanged; for example, CalculatingTare gives "CalculatingTare". The
        /// remaining statuses map to sentences meant for a user; for example,
        /// ExternalScaleNeedsTare gives "USB scale needs taring". Renaming a member leaves its
        /// display text as it is.
        /// </summary>
        public static string ToDisplayFast(this ScaleStatus states) => states switch
		{
			ScaleStatus.NotRunning => "NotRunning",
			ScaleStatus.Initializing => "Initializing",
			ScaleStatus.Initialized => "Initialized",
			ScaleStatus.CalculatingTare => "CalculatingTare",
			ScaleStatus.CalculatedTare => "CalculatedTare",
			ScaleStatus.SuccessfulReading => "SuccessfulReading",
			ScaleStatus.ErrorReading => "ErrorReading",
			ScaleStatus.BackgroundReadingStarted => "BackgroundReadingStarted",
			ScaleStatus.BackgroundReadingStopped => "BackgroundReadingStopped",
			ScaleStatus.BackgroundReadingInterrupted => "BackgroundReadingInterrupted",
			ScaleStatus.MoreThanOneExternalScaleFound => "Too many USB scales detected",
			ScaleStatus.NoExternalScaleFound => "No USB scale detected",
			ScaleStatus.ExternalScaleOverCapacity => "USB scale load is over capacity",
			ScaleStatus.ExternalScaleUnderCapacity => "USB scale load is under capacity",
			ScaleStatus.ExternalScaleNeedsCalibration => "USB scale needs calibration",
			ScaleStatus.ExternalScaleNeedsTare => "USB scale needs taring",
			ScaleStatus.StreamLost => "Scale connection lost",
			ScaleStatus.UnknownWeighingError => "Unknown weighing error",
			ScaleStatus.NeedsCalibration => "Please calibrate the scale",
			ScaleStatus.NeedsTare => "Please tare the scale",
			ScaleStatus.LostConnectionToMoreThanOneScale => "Lost connection to more than one scale",
			ScaleStatus.NoConnectedScale => "No scale connected",
			ScaleStatus.MultipleScales => "Multiple scales connected",
			ScaleStatus.Disconnected => "Scale disconnected",
			ScaleStatus.MoveToStableSurface => "Move the scale to a stable surface",
			ScaleStatus.TestWithKnownWeight => "Test the scale with a known weight",
			ScaleStatus.IgnoringScale => "Ignoring scale...",
			ScaleStatus.Diagnostics => "Diagnostics...",
			ScaleStatus.ScaleReady => "Scale ready",
			_ => throw new ArgumentOutOfRangeException(nameof(states), states, null)
		};

        /// <summary>
        /// A fast version of GetValues
        /// </summary>
        /// <returns>An array of the values of ScaleStatus.</returns>
        public static ScaleStatus[] GetValuesFast() => new ScaleStatus[]
		{
			ScaleStatus.NotRunning,
			ScaleStatus.Initializing,
			ScaleStatus.Initialized,
			ScaleStatus.CalculatingTare,
			ScaleStatus.CalculatedTare,
			ScaleStatus.SuccessfulReading,
			ScaleStatus.ErrorReading,
			ScaleStatus.BackgroundReadingStarted,
			ScaleStatus.BackgroundReadingStopped,
			ScaleStatus.BackgroundReadingInterrupted,
			ScaleStatus.MoreThanOneExternalScaleFound,
			ScaleStatus.NoExternalScaleFound,
			ScaleStatus.ExternalScaleOverCapacity,
			ScaleStatus.ExternalScaleUnderCapacity,
			ScaleStatus.ExternalScaleNeedsCalibration,
			ScaleStatus.ExternalScaleNeedsTare,
			ScaleStatus.StreamLost,
			ScaleStatus.UnknownWeighingError,
			ScaleStatus.NeedsCalibration,
			ScaleStatus.NeedsTare,
			ScaleStatus.LostConnectionToMoreThanOneScale,
			ScaleStatus.NoConnectedScale,
			ScaleStatus.MultipleScales,
			ScaleStatus.Disconnected,
			ScaleStatus.MoveToStableSurface,
			ScaleStatus.TestWithKnownWeight,
			ScaleStatus.IgnoringScale,
			ScaleStatus.Diagnostics,
			ScaleStatus.ScaleReady
		};

        /// <summary>
        /// A fast version of GetName()
        /// </summary>
        /// <returns>An array of the names of ScaleStatus.</returns>
        public static string[] GetNamesFast() => new string[]
		{
			nameof(ScaleStatus.NotRunning),
			nameof(ScaleStatus.Initializing),
			nameof(ScaleStatus.Initialized),
			nameof(ScaleStatus.CalculatingTare),
			nameof(ScaleStatus.CalculatedTare),
			nameof(ScaleStatus.SuccessfulReading),
			nameof(ScaleStatus.ErrorReading),
			nameof(ScaleStatus.BackgroundReadingStarted),
			nameof(ScaleStatus.BackgroundReadingStopped),
			nameof(ScaleStatus.BackgroundReadingInterrupted),
			nameof(ScaleStatus.MoreThanOneExternalScaleFound),
			nameof(ScaleStatus.NoExternalScaleFound),
			nameof(ScaleStatus.ExternalScaleOverCapacity),
			nameof(ScaleStatus.ExternalScaleUnderCapacity),
			nameof(ScaleStatus.ExternalScaleNeedsCalibration),
			nameof(ScaleStatus.ExternalScaleNeedsTare),
			nameof(ScaleStatus.StreamLost),
			nameof(ScaleStatus.UnknownWeighingError),
			nameof(ScaleStatus.NeedsCalibration),
			nameof(ScaleStatus.NeedsTare),
			nameof(ScaleStatus.LostConnectionToMoreThanOneScale),
			nameof(ScaleStatus.NoConnectedScale),
			nameof(ScaleStatus.MultipleScales),
			nameof(ScaleStatus.Disconnected),
			nameof(ScaleStatus.MoveToStableSurface),
			nameof(ScaleStatus.TestWithKnownWeight),
			nameof(ScaleStatus.IgnoringScale),
			nameof(ScaleStatus.Diagnostics),
			nameof(ScaleStatus.ScaleReady)
		};

        /// <summary>
        /// A fast version of Length.
        /// </summary>
        /// <returns>The count of ScaleStatus items.</returns>
        public static int GetLengthFast() => 29;
	}
}
