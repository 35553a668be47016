using global::Evrelin.Scale.Enums;

namespace Evrelin.Scale.Contracts;

public interface IPackageDetectionSensor : IBackgroundReader<bool?, PackageDetectorStatus>, ICanStopImmediately
{
}
