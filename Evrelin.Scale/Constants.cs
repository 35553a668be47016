namespace Evrelin.Scale;

public static class Constants
{
    // Rolling buffer
    public const int DefaultRollingBufferCapacity = 100;

    // Hardware key
    public const string HardwareKeyFileFolder = "4DScale";
    public const string HardwareKeyFileName = ".key";

    /// <summary>
    /// This is the machine-wide data folder. It is static but not readonly, so it is resolved once
    /// at type initialisation and can still be reassigned.
    /// </summary>
    public static string HardwareKeyFileRootDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

    // Weight sensor
    public static class WeightSensor
    {
        public const int WeightIterations = 1; // how many readings to sample for weighing
        public const int TareIterations = 20; // how many readings to sample for taring
        public const int CalibrationIterations = 120; // how many readings to sample for calibration

        public static readonly TimeSpan BackgroundInterval = TimeSpan.FromMilliseconds(50);
    }

    // Dimensioner
    public static class Dimensioner
    {
        public static readonly TimeSpan ShortCalibrationDuration = TimeSpan.FromSeconds(10);
        public static readonly TimeSpan LongCalibrationDuration = TimeSpan.FromSeconds(30);
    }

    // Package detector
    public static class PackageDetector
    {
        public static readonly TimeSpan WaitTimeAfterTurningOn = TimeSpan.FromMilliseconds(2);
        public static readonly TimeSpan BackgroundInterval = TimeSpan.FromMilliseconds(300);
    }
}
