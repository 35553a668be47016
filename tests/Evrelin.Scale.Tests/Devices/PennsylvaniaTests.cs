using System.Globalization;
using Evrelin.Scale.Core.Factories;
using Evrelin.Scale.External.Pennsylvania.Enums;
using Evrelin.Scale.External.Pennsylvania.Exceptions;
using Evrelin.Scale.External.Pennsylvania.Extensions;
using Evrelin.Scale.External.Pennsylvania.Records;
using static Evrelin.Scale.External.Pennsylvania.Constants;

namespace Evrelin.Scale.Tests.Devices;

public class PennsylvaniaTests
{
    private static PennsylvaniaReadingResult? Parse(string line) =>
        PennsylvaniaReadingResult.TryParse(line, CultureInfo.InvariantCulture, out var result) ? result : null;

    [Fact]
    public void Packets_parse_to_weights_in_their_unit_or_scale_errors_and_nothing_else()
    {
        var error = Assert.IsType<PennsylvaniaErrorException>(Parse("\u0007? ERR 43 CORRUPT PACKET")?.Error.ToException());

        Assert.Equal(WeightFactory.Kilograms(12.34), Parse("NET    12.34 kg")?.Reading.ToWeight());
        Assert.Equal(WeightFactory.Pounds(-1.5), Parse("GROSS -1.5 lb")?.Reading.ToWeight());
        Assert.Equal((PennsylvaniaScaleErrors.CorruptPacket, "CORRUPT PACKET"), ((PennsylvaniaScaleErrors)error.ErrorCode, error.Message));
        Assert.Null(Parse(Responses.ReadyForCommand));
        Assert.Null(Parse("NET 12.34 oz"));
    }
}
