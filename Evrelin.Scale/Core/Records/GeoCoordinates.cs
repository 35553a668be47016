/*
 * GeoCoordinates is an immutable latitude and longitude pair with a hand-written ToString. It
 * prints as "GeoCoordinates { Latitude = …, Longitude = … }", with no range checks on either
 * value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace Evrelin.Scale.Core.Records;

public sealed record GeoCoordinates(double Latitude, double Longitude)
{
    private Type EqualityContract => typeof(GeoCoordinates);

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("GeoCoordinates");
        stringBuilder.Append(" { ");

        if (this.PrintMembers(stringBuilder))
        {
            stringBuilder.Append(' ');
        }

        stringBuilder.Append('}');

        return stringBuilder.ToString();
    }

    private bool PrintMembers(StringBuilder builder)
    {
        RuntimeHelpers.EnsureSufficientExecutionStack();

        builder.Append("Latitude = ");
        // StringBuilder formats doubles with the current culture, so the decimal separator can
        // change between machines.
        builder.Append(this.Latitude);
        builder.Append(", Longitude = ");
        builder.Append(this.Longitude);

        return true;
    }
}
