using global::Evrelin.Scale.Core.Records;
using global::Evrelin.Scale.Enums;

namespace Evrelin.Scale.Contracts;

public interface IBackgroundWeightSensor : IWeightSensor, IBackgroundReader<Weight, ScaleStatus>, ITareable
{
}
