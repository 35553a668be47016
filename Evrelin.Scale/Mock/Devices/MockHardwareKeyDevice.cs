using Evrelin.Scale.Contracts;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Helpers;
using System;

namespace Evrelin.Scale.Mock.Devices;

public sealed class MockHardwareKeyDevice : IHardwareKeyDevice
{
    public static class Constants
    {
        public const long Regular_Nov_2021_China_V1_Schematics = 85429588725943; // regular, v1 schematics, versies Nov 2021
        public const long Desktop_Nov_2021_Sofia_V1_Schematics = 85429592920109; // desktop, v1 schematics, versies Nov 2021 
        public const long Regular_Nov_2021_China_V2_Schematics = 85498317172833; // regular, v2 schematics, versies Nov 2021
        public const long Micro_Aug_2022_No_Schematics = 85223989051435;         // micro,   no schematics, versies Aug 2022
        public const long Desktop_Jan_2023_Sofia_V2_Schematics = 84743481401376; // desktop, v2 schematics, versies Jan 2023
        public const long Regular_Jan_2023_China_V2_Schematics = 84743477207145; // regular, v2 schematics, versies Jan 2023
        public const long Desktop_Oct_2023_Sofia_V3_Schematics = 85361981923493; // desktop, v3 schematics, versies Oct 2023
        public const long Regular_Oct_2023_Sofia_V3_Schematics = 85361977729087; // regular, v3 schematics, versies Oct 2023
        public const long Negative_Scenario_Wrong_Crc = 85498317172991;          // Correct value, except CRC is forced wrong
    }

    /// <summary>
    /// The raw value is fixed at construction, so every read returns the same key.
    /// </summary>
    private readonly Int64 rawKey;

    public MockHardwareKeyDevice(Int64 rawKey)
    {
        this.rawKey = rawKey;
    }

    /// <summary>
    /// Never null here, so the null checks below never return early.
    /// </summary>
    public Int64? TryReadRaw() => rawKey;
    public HardwareKey TryReadHardwareKey()
    {
        var rawKey = TryReadRaw();
        if (rawKey is null) return default;
        // The result of TryParse is ignored and the key it outputs is returned either way.
        // Negative_Scenario_Wrong_Crc exercises this path, while ReadHardwareKey goes through
        // Parse instead.
        HardwareKeyParser.TryParse(rawKey.Value, out var key);
        return key;
    }

    public HardwareKey ReadHardwareKey()
    {
        var rawKey = TryReadRaw();
        if (rawKey is null) return null;
        return HardwareKeyParser.Parse(rawKey.Value);
    }

    public void Dispose()
    {
        GC.SuppressFinalize(this);
    }
}
