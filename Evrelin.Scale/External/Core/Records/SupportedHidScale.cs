using Evrelin.Scale.External.Core.Enums;

namespace Evrelin.Scale.External.Core.Records;

public sealed record SupportedHidScale(string Name, UsbId UsbId, SupportedScaleReader Reader);
