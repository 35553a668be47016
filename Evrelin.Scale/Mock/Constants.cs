/*
 * Holds the component metadata shared by the simulated devices.
 */
using Evrelin.Scale.Core.Records;

namespace Evrelin.Scale.Mock;

public static class Constants
{
    public static readonly ComponentMeta SimulatedComponent = new("Simulated", "Random");
}
