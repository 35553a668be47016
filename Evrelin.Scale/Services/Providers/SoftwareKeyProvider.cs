/*
 * Picks a fixed software key by platform and parses it with HardwareKeyParser, the same parser
 * FileKeyProvider uses. MicroSoftwareKey is used when OperatingSystemHelper reports a Raspberry
 * Pi, and RegularSoftwareKey is used otherwise.
 */
using Evrelin.Scale.Common.Helpers;
using Evrelin.Scale.Helpers;
using Evrelin.Scale.Core.Records;

namespace Evrelin.Scale.Services.Providers
{
    public static class SoftwareKeyProvider
    {
        public const long RegularSoftwareKey = 84743477207145;
        public const long MicroSoftwareKey = 85223989051435;

        public static HardwareKey ResolveKey()
        {
            return HardwareKeyParser.Parse(ResolveModel());
        }

        public static long ResolveModel()
        {
            bool isRunningOnRaspberryPi = OperatingSystemHelper.IsRunningOnRaspberryPi;

            if (isRunningOnRaspberryPi)
            {
                return MicroSoftwareKey;
            }

            return RegularSoftwareKey;
        }
    }
}
